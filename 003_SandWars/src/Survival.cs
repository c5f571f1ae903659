/*
 * Runs the survival start menu. Load clears the second player, stops the particle systems, sets
 * the objective and hooks two GUI draw handlers. Update then handles sign-in and input until Start
 * Game is chosen, after which it counts a fade down and switches to the war zone. Presses from the
 * active player start the game or return to the title screen, while presses from another
 * controller can sign that gamer in as player two. DrawForeground reads the fade values that
 * Update changes, so the menu text fades out during the countdown.
 */
using Microsoft.Xna.Framework;

#region C Namespaces

using System;
using System.Linq;

#endregion C Namespaces

using  Vault;
using DalbeNo.Graphics;
using  Vault.Render;
using Vault.Scene;

using Vector2 = Vault.Vector2;
using Vector3 = Vault.Vector3;
using Vector4 = Vault.Vector4;

namespace SandWars
{
    class Survival : MenuPiece
    {
        /// <summary>
        /// Start Game is the only real entry; Count gives the number of entries and sets the wrap
        /// in ChangeCursor.
        /// </summary>
        enum CursorState { StartGame, Count };

        SignIn signIn = new SignIn();
        CursorState cursorState = CursorState.StartGame;

        /// <summary>
        /// Alpha for the normal menu draw; Load sets it to 1.
        /// </summary>
        float mFadeAmount;
        /// <summary>
        /// Counts down from 1 once mFadeOut is set, and also serves as the fading alpha.
        /// </summary>
        float mFadeOutStill;
        bool mFadeOut = false;
        /// <summary>
        /// Row of the Start Game highlight, 200 left of and 180 below the screen centre; only its y
        /// is used when drawing.
        /// </summary>
        Vector2 mChoosePosition;

        int middleWidth;
        int middleHeight;

        public Survival(MenuDraw menuDraw, Microsoft.Xna.Framework.Graphics.Viewport view)
            : base(menuDraw)
        {
            // Integer division, so a view 1281 pixels wide gives 640.
            middleWidth = view.Width / 2;
            middleHeight = view.Height / 2;
            mChoosePosition = new Vector2(middleWidth - 200, middleHeight + 180);
        }

        /// <summary>
        /// Updates Survival instances.
        /// </summary>
        /// <param name="elapsed">time elapsed.</param>
        /// <returns>GameState to change to.</returns>
        public override GameState Update(float elapsed)
        {
            // While fading out, each call subtracts half of Arena.Elapsed, so from 1 it takes
            // about two seconds of frames to drop below zero. The handlers are removed before
            // WarZone is returned; until then the menu state is kept.
            if (mFadeOut)
            {
                mFadeOutStill -= Arena.Elapsed * 0.5f;

                if (mFadeOutStill < 0)
                {
                    Unload();
                    return GameState.WarZone;
                }
                else
                {
                    return GameState.Menu;
                }
            }
            else
                if (signIn.Update())
                    return GameState.Menu;
                else
                    return Input();
        }

        /// <summary>
        /// Called when first changing to the current state.
        /// </summary>
        public override void Load()
        {
            // Any player two from an earlier visit is cleared, so the menu starts with one player.
            Arena.Players.PlayerInfo.SetPlayerTwo(null);

            cursorState = CursorState.StartGame;

            // Turn off all particle effects.
            Arena.ParticleSystemManager.KillAllSystems();

            // Fade values are reset so that a second visit does not resume a finished fade-out.
            mFadeAmount = 1;
            mFadeOutStill = 1f;
            mFadeOut = false;

            Arena.AssetManager.ObjectiveManager.Current = ObjectiveSettings.Objective.Drills;

            Arena.DustflyView.PrepareToDrawCharacters();

            // Each Load adds the handlers once. Unload must run before the next Load, since C#
            // events keep duplicate subscriptions and everything would then draw twice.
            Arena.Renderer.Gui.Background += DrawBackground;
            Arena.Renderer.Gui.Foreground += DrawForeground;
        }

        /// <summary>
        /// Called right before state is unloaded.
        /// </summary>
        public override void Unload()
        {
            Arena.Renderer.Gui.Background -= DrawBackground;
            Arena.Renderer.Gui.Foreground -= DrawForeground;
        }

        /// <summary>
        /// PressLeft
        /// </summary>
        /// <param name="indexPressed">index of player</param>
        public override void PressLeft(PlayerIndex indexPressed)
        {
        }

        /// <summary>
        /// PressRight
        /// </summary>
        /// <param name="indexPressed">index of player</param>
        public override void PressRight(PlayerIndex indexPressed)
        {   
        }

        public override void PressDown(PlayerIndex indexPressed)
        {
        }

        public override void PressUp(PlayerIndex indexPressed)
        {
        }

        /// <summary>
        /// PressBack
        /// </summary>
        /// <param name="indexPressed">index of player</param>
        public override void PressBack(PlayerIndex indexPressed)
        {
            // Only the active player's Back returns to the title screen. In every case player two
            // is then removed from the scene and cleared, so a second controller pressing Back
            // drops player two.
            if (indexPressed == Arena.Players.ActivePlayer)
            {
                Menu.MenuState = MenuState.TitleScreen;
                Arena.SoundManager.PlaySound(SoundCue.MenuChoose, false);
            }

            else if (Arena.Players.PlayerInfo.NumPlayers == 2)
            {
                Arena.Players.PlayerInfo.Index(1);
            }

            Arena.DustflyView.RemovePlayer2FromScene();
            Arena.Players.PlayerInfo.SetPlayerTwo(null);
        }

        /// <summary>
        /// PressEnter
        /// </summary>
        /// <param name="indexPressed">index of player</param>
        public override GameState PressEnter(PlayerIndex indexPressed)
        {
            // Enter from the active player starts the game, but it is ignored while
            // Arena.Renderer.Fade is fading.
            if (indexPressed == Arena.Players.ActivePlayer)
            {
                switch (cursorState)
                {
                    case CursorState.StartGame:
                        if (!Arena.Renderer.Fade.Fading)
                            PrepareForStart();
                        break;
                }
            }
            
            else if (Arena.Players.PlayerInfo.NumPlayers == 1)
            {
                // If in single player mode, assign this player index
                // to the second player slot.
                var gamer = signIn.Begin(indexPressed);

                // Begin can return null, in which case nothing changes. Otherwise the gamer
                // becomes player two, and trophies are loaded from the gamer's name with
                // "trophies" appended.
                if (gamer != null)
                {
                    Arena.Players.PlayerInfo.SetPlayerTwo(gamer);
                    Arena.DustflyView.AddPlayer2ToScene();
                    Arena.Players.PlayerInfo.Container[1].LoadTrophies(Arena.Players.PlayerInfo.Container[1].Name + "trophies");
                    Arena.TrophyChecker.SetLoadedTrophies();
                }
            }

            // Always stays on the menu here; the switch away happens in Update once the fade-out
            // countdown passes zero.
            return GameState.Menu;
        }

        /// <summary>
        /// Draw
        /// </summary>
        public override void Draw()
        {
            Arena.DustflyView.Draw();
        }

        private void DrawBackground()
        {
            Arena.Renderer.Gui.Begin();
            // Both background sprites take their alpha from mFadeAmount, not from the fade-out
            // countdown.
            Vector4 alpha = new Vector4(1, 1, 1, mFadeAmount);

            // Draw backgrounds
            Arena.Draw.SetFullWindow();

            Arena.Draw.DrawSpriteFull(MenuDraw.MenuTextures.BackgroundMenu, Arena.Draw.FullWindow, alpha);

            DrawMenu.DrawSpriteFull(MenuDraw.MenuTextures.DustDevils, Arena.Draw.FullWindow, alpha);
            Arena.Renderer.Gui.End();
        }

        /// <summary>
        /// Foreground for multiple campaign text and cursor
        /// </summary>
        private void DrawForeground()
        {
            Arena.Draw.SetFullWindow();

            Vector4 alpha = new Vector4(Arena.Draw.CurrentColor, mFadeAmount);
            Vector4 greenColor = new Vector4(new Vector3(0, 1, 0), mFadeAmount);
            Vector4 alphaFade = new Vector4(Arena.Draw.CurrentColor, mFadeOutStill);
            Vector4 greenFade = new Vector4(new Vector3(0, 1, 0), mFadeOutStill);

            Arena.Renderer.Gui.Begin();
            DrawPlayerText(Arena.Players.PlayerInfo.Container[0].Name, Arena.Draw.PlayerPosition[0], alpha);

            // Once Start Game is chosen, the text, highlight bar and buttons switch to
            // mFadeOutStill as alpha, so they fade with the countdown.
            Vector4 para0 = mFadeOut ? alphaFade : alpha;
            Vector4 para1 = mFadeOut ? greenFade : greenColor;
            // White with the chosen alpha, passed along with para0 to the button draws.
            Vector4 fullAlpha = new Vector4(1, 1, 1, para0.w);

            Arena.Renderer.Gui.DrawString(Arena.Draw.Font30, "Start Game",
                new Vector2(PositionHelper.CenterX("Start Game", Arena.Draw.Font34, PositionHelper.HalfScreenWidth()),
                    PositionHelper.HalfScreenHeight() + 150), para0);

            // Highlighter with translucent scroll menu bar.
            DrawMenu.DrawSprite(MenuDraw.MenuTextures.StartMenuBar, new Rectangle((int)(PositionHelper.HalfScreenWidth() - 250), (int)(mChoosePosition.y - 45), 500, 74), null, new Vector4(1f,1f,1f, para0.w));

            // A signed-in second player's name keeps greenColor and does not fade. Otherwise a
            // placeholder name and a Join prompt at a fixed position fade with para1.
            if (Arena.Players.PlayerInfo.NumPlayers == 2)
            {
                DrawPlayerText(Arena.Players.PlayerInfo.Container[1].Name, Arena.Draw.PlayerPosition[1], greenColor);
            }
            else
            {
                DrawPlayerText("Player 2", Arena.Draw.PlayerPosition[1], para1);
                Arena.Renderer.Gui.DrawString(Arena.Draw.Font30, "Join", new Vector2(940, 425), para1);
            }

            DrawMenu.DrawMenuButton(MenuDraw.MenuButtons.A, new Vector2((float)Arena.Draw.FullWindow.Width / 2 + 300, (float)Arena.Draw.FullWindow.Height - 70), 
                "Join\\Select", para0, fullAlpha);

            DrawMenu.DrawMenuButton(MenuDraw.MenuButtons.B, new Vector2((float)Arena.Draw.FullWindow.Width / 2 + 100, (float)Arena.Draw.FullWindow.Height - 70), 
                "Back", para0, fullAlpha);

            Arena.Renderer.Gui.End();
        }

        /// <summary>
        /// Handles player text.
        /// </summary>
        /// <param name="text">text to be passed.</param>
        /// <param name="position">text position.</param>
        /// <param name="color">colour for text.</param>
        private void DrawPlayerText(string text, Vector2 position, Vector4 color)
        {
            Arena.Renderer.Gui.DrawString(Arena.Draw.Font30, text,
                new Vector2(PositionHelper.CenterX(text, Arena.Draw.Font30, position.x), position.y), color);
        }

        /// <summary>
        /// Resets objective settings for a new run, then sets mFadeOut so that Update starts the
        /// countdown toward WarZone.
        /// </summary>
        private void PrepareForStart()
        {
            // Developer's best score.
            Arena.AssetManager.ObjectiveManager.DeveloperScore = 550674; 

            // Starting lives if you die before beating the Boss
            Arena.AssetManager.ObjectiveManager.StartingLives = 3;

            // Stops HighScore saving from last game
            Highscore.HighscoreSave = 0;

            // Boss not hit by default
            Arena.AssetManager.ObjectiveManager.BaseHasBeenHit = false;

            Arena.SoundManager.PlaySound(SoundCue.MenuChoose, false);
            Arena.SoundManager.PlaySound(SoundCue.DustflyInitiated, false);

            mFadeOut = true;
        }

        /// <summary>
        /// Change Selected Cursor
        /// </summary>
        /// <param name="cursor"> cursor state</param>
        /// <param name="direction"> change up and down</param>
        private static CursorState ChangeCursor(CursorState cursor, int direction)
        {
            // Menu jumps
            Arena.SoundManager.PlaySound(SoundCue.MenuJump, false);

            int num = (int)cursor;
            int count = (int)CursorState.Count;

            // Adding count before the modulo keeps the result non-negative when direction is -1.
            // With count 1, both (0 + 1 - 1) % 1 and (0 + 1 + 1) % 1 give 0, so the cursor always
            // stays on StartGame.
            return (CursorState)((num + count + direction) % count);
        }
    }
}
