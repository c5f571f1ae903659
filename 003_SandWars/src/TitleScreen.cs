/*
 * Runs the title menu. The constructor lays out one row position per menu entry, choosing the
 * trial or full list by Guide.IsTrialMode, and loads the first player's trophies. Each frame,
 * Update sends input through the base class's InputActivePlayers, which calls the PressUp,
 * PressDown and PressEnter overrides here. These move a wrapping cursor and, on confirm, write the
 * chosen destination into Menu.MenuState rather than returning a new GameState. Draw reads the
 * same cursor to place the highlight bar and brighten the selected label, and every method picks
 * the trial or full cursor by the same IsTrialMode check.
 */
namespace SandWars
{
	using Microsoft.Xna.Framework;
	using Microsoft.Xna.Framework.GamerServices;
	using Microsoft.Xna.Framework.Graphics;
	using Vault;
	using Vector2 = Vault.Vector2;
	using Vector4 = Vault.Vector4;
	/// <summary>
	/// Handles the title screen
	/// </summary>
	class TitleScreen : MenuPiece
	{

		/// <summary>
		/// Menu entries in full mode, in row order. Count is not an entry but the number of entries
		/// (5), used to size the position array and to wrap the cursor.
		/// </summary>
		enum CursorState
		{
			Campaign,
			Highscores,
			Trophies,
			Options,
			Exit,
			Count
		};

		/// <summary>
		/// Trial-mode entries, which add UnlockFullGame before Exit; here Count is 6.
		/// </summary>
		enum CursorStateTrial
		{
			Campaign,
			Highscores,
			Trophies,
			Options,
			UnlockFullGame,
			Exit,
			Count
		};
		/// <summary>
		/// Used only when UnlockFullGame is chosen in trial mode.
		/// </summary>
		ShowMarketPlace showMarketPlace = new ShowMarketPlace();

		/// <summary>
		/// Separate cursors for the two modes; only the one matching Guide.IsTrialMode is moved or
		/// read.
		/// </summary>
		CursorStateTrial cursorStateTrial;
		CursorState cursorState;

		/// <summary>
		/// Labels are indexed by CursorState, so their order must match the enum for the
		/// highlighted text to line up with the selected entry.
		/// </summary>
		string[] titleScreenText = new string[] 
		{
			"Campaign",
			"Highscore",
			"Trophies",
			"Options",
			"Exit"
		};

		/// <summary>
		/// Labels are indexed by CursorStateTrial, in the same order as that enum.
		/// </summary>
		string[] titleScreenTextTrial = new string[] 
		{
			"Campaign",
			"Highscore",
			"Trophies",
			"Options",
			"Unlock Full Game",
			"Exit"
		};
		/// <summary>
		/// Filled in the constructor with one screen position per entry; Draw indexes it by the
		/// cursor and by the label index.
		/// </summary>
		Vector2[] choosePositions = null;

		/// <summary>
		/// The constructor
		/// Builds the menu positions and loads the trophies
		/// </summary>
		/// <param name="menuDraw">Reference to the graphical part of the menu</param>
		/// <param name="view">Field of view</param>
		public TitleScreen( MenuDraw menuDraw, Viewport view )
			: base( menuDraw )
		{
			// half the screen
			int middleWidth = view.Width / 2;
			int middleHeight = view.Height / 2;

			// The first row sits 140 pixels above the vertical centre and rows are 60 apart. On a
			// 720-pixel-high viewport that gives rows at 220, 280, 340, 400, 460 and, in trial
			// mode, 520.
			int startY = middleHeight - 140;
			int stepFactor = 60;
			if ( Guide.IsTrialMode )
			{
				BuildMenuChoosingsTrial(middleWidth, middleHeight, startY, stepFactor);
			}
			else
			{
				BuildMenuChoosings(middleWidth, middleHeight, startY, stepFactor);
			}
			// Loads the first player's saved trophies under their name followed by "trophies"; the
			// trophy checker is told about them only after this load.
			Arena.Players.PlayerInfo.Container[0].LoadTrophies(Arena.Players.PlayerInfo.Container[0].Name + "trophies");
			Arena.TrophyChecker.SetLoadedTrophies();
		}
		void BuildMenuChoosingsTrial(int middleWidth, int middleHeight, int startY, int stepFactor)
		{
			// Every row shares the centre x, and y grows by stepFactor per index, so entry k sits
			// at startY + k * stepFactor.
			choosePositions = new Vector2[(int)CursorStateTrial.Count];
			for (int k = 0; k < (int)CursorStateTrial.Count; k++)
			{
				// put all the positions from the given starting postiion
				choosePositions[k] = new Vector2( middleWidth, (startY + (k * stepFactor )) );
			}
		}
		void BuildMenuChoosings(int middleWidth, int middleHeight, int startY, int stepFactor)
		{
			choosePositions = new Vector2[(int)CursorState.Count];
			for (int k = 0; k < (int)CursorState.Count; k++)
			{
				// put all the positions from the given starting postiion
				choosePositions[k] = new Vector2( middleWidth, (startY + (k * stepFactor )) );
			}
		}

		/// <summary>
		/// Update the given state
		/// </summary>
		/// <param name="elapsed">Time elapsed since last frame</param>
		/// <returns>New gamestate</returns>
		public override GameState Update( float elapsed )
		{
			// With this class's PressEnter, every path through InputActivePlayers returns
			// GameState.Menu, so leaving the title screen happens through Menu.MenuState instead.
			return ( InputActivePlayers() );
		}
		public override void Load()
		{
			 // Resets both cursors to the first entry each time the screen is loaded, so returning
			 // to the title starts on Campaign.
			 cursorState = CursorState.Campaign;
			 cursorStateTrial = CursorStateTrial.Campaign;
		}
		#region Input callbacks

		/// <summary>
		/// When you press up it will move up the selections
		/// </summary>
		public override void PressUp(PlayerIndex playerIndex )
		{
			// The sound plays on every press, before the cursor moves.
			Arena.SoundManager.PlaySound(SoundCue.MenuJump, false);
			if (Guide.IsTrialMode)
			{
				// Stepping below Campaign (0) gives -1, which wraps to the last real entry, Exit.
				cursorStateTrial--;
				if ((int)cursorStateTrial < 0)
				{
					cursorStateTrial = CursorStateTrial.Exit;
				}
			}
			else
			{
				cursorState--;
				if ((int)cursorState < 0)
				{
					cursorState = CursorState.Exit;
				}
			}
		}
		/// <summary>
		/// when you press down it will move down the selections
		/// </summary>
		public override void PressDown(PlayerIndex playerIndex ) 
		{
			Arena.SoundManager.PlaySound(SoundCue.MenuJump, false);
			if (Guide.IsTrialMode)
			{
				// Stepping past Exit reaches Count (6 in trial, 5 otherwise), which wraps back to
				// Campaign.
				cursorStateTrial++;
				if (cursorStateTrial == CursorStateTrial.Count)
				{
					cursorStateTrial = CursorStateTrial.Campaign;
				}
			}
			else
			{
				cursorState++;
				if ( cursorState == CursorState.Count )
				{
					cursorState = CursorState.Campaign;
				}
			}
		}
		void UpdateTitleCursor()
		{			
			// Maps by ordinal plus one: Campaign (0) becomes MenuState value 1 and Exit (4) value
			// 5. The result therefore depends on the order of the MenuState enum, not on names.
			Menu.MenuState = (MenuState)( (int)cursorState + 1 );
		}
		void UpdateTitleTrialCursor()
		{
			// Unlike the full-mode mapping, trial entries are matched one by one. UnlockFullGame
			// opens the marketplace path for the first player, signed in to Live or not, and
			// leaves Menu.MenuState unchanged. Exit leads to MenuState.BuyGame.
			if (cursorStateTrial == CursorStateTrial.UnlockFullGame)
			{
				if (Arena.Players.PlayerInfo.Container[0].Gamer.IsSignedInToLive)
				{
					showMarketPlace.ShowCorrectGamer();
				}
				else
				{
					showMarketPlace.ShowFalseGamer();
				}
			}
			else if (cursorStateTrial == CursorStateTrial.Exit)
			{
				Menu.MenuState = MenuState.BuyGame;
			}
			else if (cursorStateTrial == CursorStateTrial.Campaign)
			{
				Menu.MenuState = MenuState.Campaign;
			}
			else if (cursorStateTrial == CursorStateTrial.Highscores)
			{					
				Menu.MenuState = MenuState.HighScores;
			}
			else if (cursorStateTrial == CursorStateTrial.Options)
			{
				Menu.MenuState = MenuState.Options;
			}
			else if (cursorStateTrial == CursorStateTrial.Trophies)
			{
				Menu.MenuState = MenuState.Trophies;
			}
		}
		/// <summary>
		/// Sets the correct state based on the cursor placement
		/// </summary>
		void UpdateState()
		{
			if (Guide.IsTrialMode)
			{
				UpdateTitleTrialCursor();
			}
			else
			{
				UpdateTitleCursor();
			}
		}
		/// <summary>
		/// when you press enter it will move to the next selected menu
		/// </summary>
		public override GameState PressEnter(PlayerIndex indexPressed)
		{
			// Input during a fade is ignored, so no sound plays and the menu state does not change
			// mid-transition.
			if ( Arena.Renderer.Fade.Fading == false )
			{
				Arena.SoundManager.PlaySound(SoundCue.MenuChoose, false);
				UpdateState();
			}
			// The return value is the same whether or not a choice was made.
			return ( GameState.Menu );
		}

		#endregion Input callbacks

		/// <summary>
		/// Draws the screen and the choices
		/// </summary>
		public override void Draw()
		{
			// handy locals
			SpriteBatch spriteBatch = Arena.Renderer.Gui.SpriteBatch;
			// Clears the screen, then draws the background, planet and dust-devil layers
			// full-window in that order, each later layer over the earlier.
			Arena.Renderer.Graphics.Device.Clear( Color.Black );
			Arena.Renderer.Gui.Begin();
			Arena.Draw.DrawSpriteFull( MenuDraw.MenuTextures.BackgroundMenu, Arena.Draw.FullWindow, new Vector4( 1, 1, 1, 1 ) );
			Arena.Draw.DrawSpriteFull( MenuDraw.MenuTextures.Planet, Arena.Draw.FullWindow, new Vector4( 1, 1, 1, 1 ) );
			Arena.Draw.DrawSpriteFull( MenuDraw.MenuTextures.DustDevils, Arena.Draw.FullWindow, new Vector4( 1, 1, 1, 1 ) );
			// Places the A-button "Select" prompt 250 pixels from the right edge and 70 from the
			// bottom.
			DrawMenu.DrawMenuButton( MenuDraw.MenuButtons.A, new Vector2( Arena.Draw.FullWindow.Width - 250, Arena.Draw.FullWindow.Height - 70 ), "Select", new Vector4( Arena.Draw.CurrentColor, 1 ), new Vector4( 1, 1, 1, 1 ) );
			// The highlight bar is 500 by 74, centred horizontally and starting 14 pixels above
			// the row's y, so it frames the label drawn at that y.
			Vector2 barSize = new Vector2( 500, 74 );
			if (Guide.IsTrialMode)
			{
				Vector2 choice = choosePositions[(int)cursorStateTrial];
				DrawMenu.DrawSprite( MenuDraw.MenuTextures.StartMenuBar, new Rectangle( ( int )( PositionHelper.HalfScreenWidth() -barSize.x/2 ), ( int )( choice.y - 14 ), ( int )( barSize.x ), ( int )( barSize.y ) ), null, new Vector4( 1, 1, 1, 1 ) );
			}
			else
			{
				Vector2 choice = choosePositions[(int)cursorState];
				DrawMenu.DrawSprite( MenuDraw.MenuTextures.StartMenuBar, new Rectangle( ( int )( PositionHelper.HalfScreenWidth() - barSize.x / 2 ), ( int )( choice.y - 14 ), ( int )( barSize.x ), ( int )( barSize.y ) ), null, new Vector4( 1, 1, 1, 1 ) );
			}

			float selectAlpha = 0.75f;
			if (Guide.IsTrialMode)
			{
				for(int j = 0; j < titleScreenTextTrial.Length; j++)
				{
					// The selected label is drawn fully opaque and the rest at 0.75 alpha.
					if (j == (int)cursorStateTrial)
					{
						selectAlpha = 1;
					}
					else
					{
						selectAlpha = 0.75f;
					}
					Viewport view = Arena.Renderer.Graphics.Device.Viewport;
					float start = view.Width / 2;
					// Centres each label by subtracting half its measured Font30 width from the
					// viewport's middle x. For example, a 200-pixel-wide label on a 1280-wide
					// viewport starts at 540.
					start -= Arena.Draw.Font30.MeasureString(titleScreenTextTrial[j]).X / 2;
					Arena.Renderer.Gui.DrawString(Arena.Draw.Font30, titleScreenTextTrial[j], new Vector2(start, choosePositions[j].y), new Vector4(Arena.Draw.CurrentColor, selectAlpha));
				}
			}
			else
			{
				for(int j = 0; j < titleScreenText.Length; j++)
				{
					if (j == (int)cursorState)
					{
						selectAlpha = 1;
					}
					else
					{
						selectAlpha = 0.75f;
					}
					// Same centring as the trial branch.
					float start = Arena.Renderer.Graphics.Device.Viewport.Width / 2;
					start -= Arena.Draw.Font30.MeasureString(titleScreenText[j]).X / 2;
					Arena.Renderer.Gui.DrawString(Arena.Draw.Font30, titleScreenText[j], new Vector2(start, choosePositions[j].y), new Vector4(Arena.Draw.CurrentColor, selectAlpha));
				}
			}
			Arena.Renderer.Gui.End();
		}
	}
}
