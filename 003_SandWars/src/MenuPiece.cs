namespace SandWars
{
	using Vault;
	using Microsoft.Xna.Framework;
	using Microsoft.Xna.Framework.Graphics;
	using Microsoft.Xna.Framework.Input;
	using System;
	/// <summary>
	/// Base for menu screens. It turns keyboard and gamepad presses into the virtual Press
	/// callbacks, which do nothing by default. Returning GameState.Menu from input means "stay in
	/// the menu"; any other value ends input handling for the frame.
	/// </summary>
	abstract class MenuPiece : IGameState
	{
		public MenuPiece(MenuDraw draw)
		{
			DrawMenu = draw;
		}
		/// <summary>
		/// Reference to the graphical part of the class
		/// </summary>
		public MenuDraw DrawMenu { get; private set; }
		/// <summary>
		/// Load any relevant data
		/// </summary>
		public virtual void Load()
		{
		}
		/// <summary>
		/// Unload any relevant data
		/// </summary>
		public virtual void Unload()
		{
		}
		/// <summary>
		/// Update the given state
		/// </summary>
		/// <param name="elapsed">Time elapsed since last frame</param>
		/// <returns>New gamestate</returns>
		public abstract GameState Update(float elapsed);
		/// <summary>
		/// Draw the given state
		/// </summary>
		public abstract void Draw();
		#region Input callbacks
		/// <summary>
		/// Callback when you press enter
		/// </summary>
		public virtual GameState PressEnter(PlayerIndex indexPressed)
		{
			// Default Enter keeps the current state. Screens that change state override this.
			return GameState.Menu;
		}
		/// <summary>
		/// Callback when pressed start on controller
		/// </summary>
		/// <param name="playerIndex">The index that pressed</param>
		public virtual void PressStart(PlayerIndex playerIndex)
		{
		}
		/// <summary>
		/// Callback when you press up
		/// </summary>
		public virtual void PressUp(PlayerIndex indexPressed)
		{
		}
		/// <summary>
		/// Callback when you press down 
		/// </summary>
		public virtual void PressDown(PlayerIndex indexPressed)
		{
		}
		/// <summary>
		/// Callback when pressing left
		/// </summary>
		public virtual void PressLeft(PlayerIndex indexPressed)
		{
		}
		/// <summary>
		/// Callback when pressing right
		/// </summary>
		public virtual void PressRight(PlayerIndex indexPressed)
		{
		}
		/// <summary>
		/// Callback when pressing back
		/// </summary>
		public virtual void PressBack(PlayerIndex indexPressed)
		{
		}
		/// <summary>
		/// Updates the keyboard input
		/// </summary>
		/// <returns>The next state</returns>
		GameState UpdateKeyboardInput()
		{
			// Keyboard A acts as Enter and B as Back, always reported as PlayerIndex.One.
			// Returning straight away on A means up, down and back in the same frame are skipped.
			if (Arena.Input.Pressed(Keys.A))
			{
				return PressEnter(PlayerIndex.One);
			}
			if (Arena.Input.Pressed(Keys.Up))
			{
				PressUp(PlayerIndex.One);
			}
			if (Arena.Input.Pressed(Keys.Down))
			{
				PressDown(PlayerIndex.One);
			}
			if (Arena.Input.Pressed(Keys.B))
			{
				PressBack(PlayerIndex.One);
			}
			return ( GameState.Menu );
		}
		
#endregion Input callbacks

	/// <summary>
	/// Polls the keyboard first, then only the pads of joined players. A keyboard result other than
	/// Menu skips the pads entirely.
	/// </summary>
	public GameState InputActivePlayers()
		{
			GameState state = UpdateKeyboardInput();
			if (state != GameState.Menu)
			{
				return state;
			}
			for (int i=0; i < Arena.Players.PlayerCount; i++)
			{
				// The stored controller index can differ from the slot position i, so slot 0 may
				// be driven by pad three.
				int player = (int)Arena.Players.PlayerInfo.Container[i].Index;
				if (Arena.Input.Pressed(player,  Buttons.A))
				{
					// The first A press ends the scan, so later players' presses this frame are
					// not handled.
					return PressEnter((PlayerIndex)player);
				}
				if (Arena.Input.Pressed(player, Buttons.DPadUp) || (Arena.Input.LeftAnalogPress(Buttons.LeftThumbstickUp, player)))
				{
					PressUp((PlayerIndex)player);
				}
				if (Arena.Input.Pressed(player, Buttons.DPadDown) || (Arena.Input.LeftAnalogPress(Buttons.LeftThumbstickDown, player)))
				{
					PressDown((PlayerIndex)player);
				}
				if (Arena.Input.Pressed(player,  Buttons.Back) || Arena.Input.Pressed(player,  Buttons.B))
				{
					PressBack((PlayerIndex)player);
				}
				// Keys.Left and Keys.Right are read inside the per-player loop. One key press
				// therefore calls PressLeft or PressRight once for every joined player, and never
				// when no one has joined.
				if (Arena.Input.Pressed(player, Buttons.DPadLeft) || (Arena.Input.LeftAnalogPress(Buttons.LeftThumbstickLeft, player)) || Arena.Input.Pressed(Keys.Left))
				{
					PressLeft((PlayerIndex)player);
				}
				if (Arena.Input.Pressed(player, Buttons.DPadRight) || (Arena.Input.LeftAnalogPress(Buttons.LeftThumbstickRight, player)) || Arena.Input.Pressed(Keys.Right))
				{
					PressRight((PlayerIndex)player);
				}
			}
			return ( GameState.Menu );
		}
		/// <summary>
		/// Same mapping as InputActivePlayers, but it polls all four controller slots whether or
		/// not a player has joined.
		/// </summary>
		public GameState Input()
		{
            GameState state = UpdateKeyboardInput();
            if (state != GameState.Menu)
            {
                return state;
            }
            for (int i = 0; i < 4; i++)
            {
                if (Arena.Input.Pressed(i, Buttons.A))
                {
                    return PressEnter((PlayerIndex)i);
                }
                if (Arena.Input.Pressed(i, Buttons.DPadUp) || (Arena.Input.LeftAnalogPress(Buttons.LeftThumbstickUp, i)))
                {
                    PressUp((PlayerIndex)i);
                }
                if (Arena.Input.Pressed(i, Buttons.DPadDown) || (Arena.Input.LeftAnalogPress(Buttons.LeftThumbstickDown, i)))
                {
                    PressDown((PlayerIndex)i);
                }
                if (Arena.Input.Pressed(i, Buttons.Back) || Arena.Input.Pressed(i, Buttons.B))
                {
                    PressBack((PlayerIndex)i);
                }
                if (Arena.Input.Pressed(i, Buttons.DPadLeft) || (Arena.Input.LeftAnalogPress(Buttons.LeftThumbstickLeft, i)) || Arena.Input.Pressed(Keys.Left))
                {
                    PressLeft((PlayerIndex)i);
                }
                if (Arena.Input.Pressed(i, Buttons.DPadRight) || (Arena.Input.LeftAnalogPress(Buttons.LeftThumbstickRight, i)) || Arena.Input.Pressed(Keys.Right))
                {
                    PressRight((PlayerIndex)i);
                }
            }
            return (GameState.Menu);
        }
		}
}
