using System;
using Microsoft.Xna.Framework.Graphics;
using Color = Microsoft.Xna.Framework.Color;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Vault;
using Vault.Render;


namespace SandWars
{
    /// <summary>
    /// The startgame state
    /// </summary>
    public class StartGame : IGameState
    {
        /// <summary>
        /// The fadorder
        /// </summary>
        private enum FadeState
        {
            FadeIn,
            Blink,
            FadeOut,
            Count
        }

        /// <summary>
        /// Determines if the player has pressed an accept button
        /// </summary>
        private bool hasPressed;

        /// <summary>
        /// The state of the fading
        /// </summary>
        private FadeState fadeState;

        /// <summary>
        /// The return state to go to
        /// </summary>
        private GameState savedState = GameState.StartGame;

        /// <summary>
        /// The sign-in handler
        /// </summary>
        private SignIn signIn = new SignIn();

        /// <summary>
        /// The fadevalue of the text
        /// </summary>
        private float fadeOutValue = 1.0f;

        /// <summary>
        /// The sine variable for oscillating fade values
        /// </summary>
        private float sineCurve;

        /// <summary>
        /// The fadevalue iof the alpha
        /// </summary>
        private float fadevalue;

        /// <summary>
        /// The background fade value
        /// </summary>
        private float fadePictures;

        /// <summary>
        /// Loads the StartGameState
        /// </summary>
        public StartGame()
        {
        }

        /// <summary>
        /// Loads the state
        /// </summary>
        public void Load()
        {
            fadeState = FadeState.FadeIn;
            hasPressed = false;
            savedState = GameState.StartGame;
        }

        /// <summary>
        /// Unloads the state
        /// </summary>
        public void Unload()
        {
        }

        /// <summary>
        /// Updates the start game state
        /// </summary>
        /// <param name="elapsed">The time elapsed since last frame</param>
        /// <returns>The next gamestate</returns>
        public GameState Update(float elapsed)
        {
            // The fade advances every frame, even while a sign-in is in progress.
            UpdateFade(elapsed);
            if (!hasPressed)
            {
                //Signs the player in. (only look for the keyboard aswell)
                if (signIn.Update())
                {
                    // While the sign-in handler reports true, input is not read and the state
                    // stays put.
                    return GameState.StartGame;
                }

                int selectedPlayer = SelectPlayer();
                if (selectedPlayer >= 0)
                {
                    // Begin may return null. Nothing changes then, and a later press tries again.
                    SignedInGamer player = signIn.Begin((Microsoft.Xna.Framework.PlayerIndex)selectedPlayer);
                    if (player != null)
                    {
                        Arena.Players.PlayerInfo.SetPlayerOne(player);
                        Arena.SoundManager.PlaySound(SoundCue.Welcome, false);
                        hasPressed = true;
                        // FadeOut drives fadevalue down, and once it goes below zero Update
                        // returns savedState.
                        fadeState = FadeState.FadeOut;

                        savedState = GameState.SelectStorage;
                    }
                }
            }
            else if (fadevalue < 0.0f)
            {
                // Reset here as well as in Load, so the next visit starts waiting for input.
                hasPressed = false;

                return savedState;
            }

            return GameState.StartGame;
        }

        /// <summary>
        /// Checks input for a player pressing start
        /// </summary>
        /// <returns>The index of the selecting player, or -1 when none</returns>
        private static int SelectPlayer()
        {
            int selectedPlayer = -1;

            // The keyboard A key counts as player 0.
            if (Arena.Input.Pressed(Keys.A))
            {
                selectedPlayer = 0;
            }

            // The pads are checked after the keyboard, so the highest pad index pressing Start in
            // the same frame wins.
            for (int i = 0; i < 4; i++)
            {
                if (Arena.Input.Pressed(i, Buttons.Start))
                {
                    selectedPlayer = i;
                }
            }

            return selectedPlayer;
        }

        /// <summary>
        /// Draw
        /// </summary>
        public void Draw()
        {
            Arena.Renderer.Graphics.Device.Clear(Color.Black);
            Arena.Renderer.Gui.Begin();

            Arena.Draw.SetFullWindow();
            // The background layers use fadePictures, which stays at 1 while the text blinks.
            Arena.Draw.DrawSpriteFull(MenuDraw.MenuTextures.BackgroundMenu, Arena.Draw.FullWindow, new Vector4(1.0f, 1.0f, 1.0f, fadePictures));
            Arena.Draw.DrawSpriteFull(MenuDraw.MenuTextures.Planet, Arena.Draw.FullWindow, new Vector4(1.0f, 1.0f, 1.0f, fadePictures));
            Arena.Draw.DrawSpriteFull(MenuDraw.MenuTextures.DustDevils, Arena.Draw.FullWindow, new Vector4(1.0f, 1.0f, 1.0f, fadePictures));

            Arena.Renderer.Gui.DrawString(Arena.Draw.Font34, "PRESS START",
                new Vector2(PositionHelper.CenterX("PRESS START", Arena.Draw.Font34, PositionHelper.HalfScreenWidth()), PositionHelper.HalfScreenHeight()),
                new Vector4(Arena.Draw.CurrentColor, fadevalue));

            // This line follows fadeOutValue, so it does not blink with the prompt above.
            Arena.Renderer.Gui.DrawString(Arena.Draw.Font16, "(C) 2010 Example Studio. All Rights Reserved.", 
                new Vector2(PositionHelper.CenterX("(C) 2010 Example Studio. All Rights Reserved.", Arena.Draw.Font16, PositionHelper.HalfScreenWidth()), PositionHelper.ScreenHeight() - 72.0f),
                new Vector4(Arena.Draw.CurrentColor, fadeOutValue));

            Arena.Renderer.Gui.End();
        }

        /// <summary>
        /// Fades the text
        /// </summary>
        /// <param name="elapsed">The elapsed time</param>
        private void UpdateFade(float elapsed)
        {
            switch (fadeState)
            {
                case FadeState.FadeIn:

                    // At 0.85 per second, fading in from 0 to 1 takes about 1.18 s.
                    fadevalue += elapsed * 0.85f;
                    fadePictures = fadevalue;
                    fadeOutValue = fadePictures;
                    if (fadevalue >= 1.0f)
                    {
                        fadeState = FadeState.Blink;
                    }
                    break;

                case FadeState.Blink:

                    sineCurve += elapsed * 4.0f;
                    // Maps the sine into 0 to 1. At 4 radians per second one blink lasts about
                    // 1.57 s.
                    fadevalue = (Vault.Math.Sin(sineCurve) + 1.0f) / 2.0f;

                    break;

                case FadeState.FadeOut:

                    fadeOutValue -= elapsed * 0.85f;
                    // FadeOut starts from wherever the blink left fadevalue, between 0 and 1, so
                    // leaving takes at most about 1.18 s.
                    fadevalue -= elapsed * 0.85f;
                    fadePictures = fadevalue;
                    fadeOutValue = fadePictures;
                    break;

                default:

                    break;
            }
        }
    }
}
