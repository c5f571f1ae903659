/*
 * Vertical text menu with a wrapping cursor that skips indices marked unusable. Next and Previous
 * move the cursor and play a sound; the two update methods map keyboard or gamepad presses onto
 * them and onto PressedOk, which subclasses override.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework.Input;
using Vault;
using MissionTester;

namespace SandWars
{
	public class ScrollableMenu
	{
		public const float MoveEachY = 50.0f;
		string[] mSelectables;
		List<int> mNonSelectables = new List<int>();
		int mSelected;
		int mLast;

		/// <summary>
		/// Copies the first lastIndex labels; selectables must hold that many, and lastIndex must
		/// be positive because Move uses it as a modulus.
		/// </summary>
		public ScrollableMenu(int lastIndex, string[] selectables)
		{
			mLast = lastIndex;
			mSelectables = new string[mLast];
			for (int i = 0; i < lastIndex; ++i) {
				mSelectables[i] = selectables[i];
			}
		}
		public void Next()
		{
			Move(1);
		}
		public void Previous()
		{
			Move(-1);
		}
		void Move(int direction)
		{
			int max = mLast;
			Arena.SoundManager.PlaySound(SoundCue.MenuJump, false);
			// So that it can also move up
			mSelected = (mSelected + direction + max) % max;
			// With 4 items and cursor 0, moving -1 gives (0-1+4)%4 = 3; CheckWrong then steps past
			// unusable indices.
			CheckWrong(direction);
		}

		/// <summary>
		/// Keyboard and gamepad are both read, so pressing both in one frame moves twice.
		/// </summary>
		public void UpdateScrollingPlayer1(int playerIndex)
		{
			if (Arena.Input.Pressed(Keys.Up))
			{
				Previous();
			}
			if (Arena.Input.Pressed(Keys.Down))
			{
				Next();
			}
			if (Arena.Input.Pressed(Keys.Enter))
			{
				PressedOk(mSelected);
			}

			//Gamepad
			if (Arena.Input.LeftAnalogUpPress(playerIndex) || Arena.Input.Pressed(playerIndex,Buttons.DPadUp))
			{
				Previous();
			}
			if (Arena.Input.LeftAnalogDownPress(playerIndex) || Arena.Input.Pressed(playerIndex,Buttons.DPadDown))
			{
				Next();
			}
			if (Arena.Input.Pressed(playerIndex,Buttons.A))
			{
				PressedOk(mSelected);
			}
		}
		public void UpdateScrollingPlayer2(int playerIndex)
		{
			//Gamepad
			if (Arena.Input.Pressed(playerIndex, Buttons.DPadUp) || Arena.Input.LeftAnalogUpPress(playerIndex))
			{
				Previous();
			}
			if (Arena.Input.Pressed(playerIndex, Buttons.DPadDown) || Arena.Input.LeftAnalogDownPress(playerIndex))
			{
				Next();
			}
			if (Arena.Input.Pressed(playerIndex, Buttons.A))
			{
				PressedOk(mSelected);
			}
		}

		/// <summary>
		/// Steps on in the move direction until the cursor is on a usable index; needs at least one
		/// usable index.
		/// </summary>
		void CheckWrong(int direction)
		{
			for (int i = 0; i < mNonSelectables.Count; ++i) {
				if (mSelected == mNonSelectables[i]) {
					if (direction > 0) {
						mSelected = (mSelected + 1) % mLast;
						CheckWrong(direction);
					}
					else {
						mSelected = (mSelected - 1 + mLast) % mLast;
						CheckWrong(direction);
					}
				}
			}
		}

		/// <summary>
		/// Duplicates are allowed and Remove deletes only the first match, so an index added twice
		/// needs two Remove calls.
		/// </summary>
		public void SetCannotBeUsed(int nonSelectable)
		{
			mNonSelectables.Add(nonSelectable);
		}
		public void Remove(int index)
		{
			for (int i = 0; i < mNonSelectables.Count; i++) {
				if (index == mNonSelectables[i]) {
					mNonSelectables.RemoveAt(i);
					return;
				}
			}
		}
		public virtual void PressedOk(int selected)
		{
		}
		public virtual void ChangeParent()
		{
		}
		public virtual void Reset()
		{
		}
		/// <summary>
		/// Rows are 2 × MoveEachY = 100 units apart: selected red, unusable dark red, others green.
		/// </summary>
		public void DrawMenu(Vector2 position)
		{
			Vector4 color;
			for(int i = 0; i < mLast; ++i)
			{
				// Runs through each selection to see if its an ok one or a nono
				if (i == Selected) {
					color = new Vector4(1.0f, 0, 0, 1);
				}
				else {
					color = new Vector4(0.0f, 1, 0, 1);
					for (int j = 0; j < mNonSelectables.Count; ++j) {
						if (i == mNonSelectables[j]) {
							color = new Vector4(0.5f, 0.0f, 0.0f, 1);
						}
					}
				}
				Arena.Renderer.Gui.DrawString(Arena.Draw.Font20, mSelectables[i], 
					new Vector2(position.x, position.y + i * MoveEachY * 2), color);
			}
		}
		
		public int Selected
		{
			get{ return mSelected; }
		}
	}
}
