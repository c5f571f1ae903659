/*
 * Runs the trial-mode purchase screen. ShowMarketPlace wraps two Guide calls: it either opens the
 * Marketplace or shows an error box to a player not signed in to LIVE. BuyScreen.Update leaves
 * with StartGame as soon as the game is no longer a trial. Otherwise it rotates three slides every
 * three seconds and turns A, X or B from the keyboard or any player's pad into a stored choice,
 * which the next update acts on. Load resets that choice, the slide and its timer. Draw shows the
 * background, title, current slide, button prompts and price text.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;



namespace SandWars
{
    /// <summary>
    /// Stateless helper; BuyScreen holds one instance and calls one method or the other depending
    /// on the first player's LIVE sign-in.
    /// </summary>
    class ShowMarketPlace
    {
        /// <summary>
        /// Opens the Marketplace for the gamer at the first player slot, whichever pad pressed X.
        /// The Guide shows one dialog at a time, so nothing is done while it is open, and any
        /// exception from the call is swallowed.
        /// </summary>
        public void ShowCorrectGamer()
        {
            if (!Guide.IsVisible)
            {
                try
                {
                    Guide.ShowMarketplace(Arena.Players.PlayerInfo.Container[0].Index);
                }
                catch (Exception)
                {
                    return;
                }
            }
        }
        public void ShowFalseGamer()
        {
            if (!Guide.IsVisible)
            {
                try
                {
                    // The box is started asynchronously with no callback or state, so the button
                    // picked is never read; "Ok" at index 0 is the default button.
                    Guide.BeginShowMessageBox("Xbox LIVE Marketplace", "You must join Xbox LIVE to use Xbox LIVE \n Marketplace. Please join Xbox LIVE and try again.", new string[] { "Ok" }, 0, MessageBoxIcon.Error, null, null);
                }
                catch (Exception)
                {
                    return;
                }
            }
        }

    }

    class BuyScreen : MenuPiece
    {

        public enum BuyGame
        {
            NotSelected = 0,
            ExitGame,
            BoughtGame,
            GoBack
        };

        /// <summary>
        /// One instance, created with the screen and reused for every purchase attempt.
        /// </summary>
        ShowMarketPlace showMarketPlace = new ShowMarketPlace();

        /// <summary>
        /// The choice made by the last input pass; Update acts on it at the start of the following
        /// update.
        /// </summary>
        BuyGame game;

        /// <summary>
        /// Index of the slide Draw shows, kept in 0..2 by the wrap in Update.
        /// </summary>
        int slideNr;

        /// <summary>
        /// Seconds left before the next slide change.
        /// </summary>
        float slideTimer = 3.0f;

        public BuyScreen(MenuDraw draw, Viewport view)
            : base(draw)
        {

        }
        //Relevant to load info for buy menu click events

        public override void Load()
        {
            // Every entry into the screen starts with no choice and the first slide, with a full
            // three seconds on it.
            game = BuyGame.NotSelected;


            slideNr = 0;

            slideTimer = 3.0f;

        }


        public override GameState Update(float elapsed)
        {
            // A non-trial game skips this screen entirely, and this is also how the screen is left
            // once a purchase has unlocked the game.
            if (!Guide.IsTrialMode)
            {
                return GameState.StartGame;
            }
            slideTimer -= elapsed;
            if (slideTimer <= 0)
            {
                // The timer is reset rather than carrying the overshoot, so slides change at about
                // 3, 6 and 9 seconds and run 0, 1, 2, 0.
                slideTimer = 3.0f;
                slideNr++;
                if (slideNr > 2)
                {
                    slideNr = 0;
                }
            }

            // The stored choice is handled before input is read, so a button pressed during one
            // update takes effect on the next one.
            if (game == BuyGame.GoBack)
            {
                Arena.SoundManager.PlaySound(SoundCue.MenuChoose, false);
                Menu.MenuState = MenuState.TitleScreen;

                return GameState.Menu;
            }
            else if (game == BuyGame.BoughtGame)
            {

                if (!Guide.IsTrialMode)
                {
                    //Upon purchase: Open game with no choices or restrictions
                    Menu.MenuState = MenuState.TitleScreen;
                    return GameState.Menu;
                }
                else if (!Guide.IsVisible)
                {
                    // While the game is still a trial, BoughtGame is kept as long as the Guide is
                    // open, which blocks new input. Once it closes, whether the purchase was
                    // declined or the message dismissed, buttons are read again.
                    game = BuyGame.NotSelected;
                }


            }
            else if (game == BuyGame.ExitGame)
            {
                Arena.SoundManager.PlaySound(SoundCue.MenuChoose, false);
                return GameState.End;
            }
            if (game == BuyGame.NotSelected)
            {
                // The keyboard is tested once per player and each pad by its own index. The choice
                // isn't rechecked inside the loop, so in the same frame a later button or a later
                // player overrides an earlier one, with B checked last.
                for (int i = 0; i < Arena.Players.PlayerCount; i++)
                {
                    PlayerIndex index = Arena.Players.PlayerInfo.Container[i].Index;
                    if (Arena.Input.Pressed(Keys.A) || Arena.Input.Pressed((int)index, Buttons.A))
                    {
                        game = BuyGame.ExitGame;
                    }

                    if (Arena.Input.Pressed(Keys.X) || Arena.Input.Pressed((int)index, Buttons.X))
                    {
                        Arena.SoundManager.PlaySound(SoundCue.MenuChoose, false);
                        game = BuyGame.BoughtGame;
                        // LIVE sign-in is checked on the first player's gamer, not on whoever
                        // pressed X.
                        if (Arena.Players.PlayerInfo.Container[0].Gamer.IsSignedInToLive)
                        { showMarketPlace.ShowCorrectGamer(); }
                        else
                        { showMarketPlace.ShowFalseGamer(); }



                    }

                    if (Arena.Input.Pressed(Keys.B) || Arena.Input.Pressed((int)index, Buttons.B))
                    {
                        game = BuyGame.GoBack;
                    }
                }

            }

            return GameState.Menu;
        }

        public override void Draw()
        {
            Arena.Draw.SetFullWindow();
            int width = Arena.Draw.FullWindow.Width;
            int height = Arena.Draw.FullWindow.Height;

            Arena.Renderer.Graphics.Device.Clear(Color.Black);
            Arena.Renderer.Gui.Begin();

            Arena.Draw.DrawSpriteFull(MenuDraw.MenuTextures.BackgroundMenu, Arena.Draw.FullWindow, new Vault.Vector4(1.0f, 1.0f, 1.0f, 1.0f));


            //title
            Arena.Draw.DrawSprite(MenuDraw.MenuTextures.BuyscreenTitle, new Vault.Vector2(150, 150));

            //slides
            switch (slideNr)
            {
                // Each slide pairs a text sprite at a fixed left position just above mid-height
                // with an image about a quarter of the way down. Case 1 centres its image without
                // the 40-pixel left shift the other two use.
                case 0:
                    Arena.Draw.DrawSprite(MenuDraw.MenuTextures.BuyscreenSlide1Text, new Vault.Vector2(160, height / 2 - 40));
                    Arena.Draw.DrawSprite(MenuDraw.MenuTextures.BuyscreenSlideDustFly, new Vault.Vector2(width / 2 - 40, height / 4));
                    break;
                case 1:
                    Arena.Draw.DrawSprite(MenuDraw.MenuTextures.BuyscreenSlide2Text, new Vault.Vector2(160, height / 2 - 40));
                    Arena.Draw.DrawSprite(MenuDraw.MenuTextures.BuyscreenSlideTurret, new Vault.Vector2(width / 2, height / 4));
                    break;
                case 2:
                    Arena.Draw.DrawSprite(MenuDraw.MenuTextures.BuyscreenSlide3Text, new Vault.Vector2(160, height / 2 - 40));
                    Arena.Draw.DrawSprite(MenuDraw.MenuTextures.BuyscreenSlideWorm, new Vault.Vector2(width / 2 - 40, height / 4));
                    break;
                default:
                    break;
            }
            // Drawn after the slide so this full-window layer sits on top of it.
            Arena.Draw.DrawSpriteFull(MenuDraw.MenuTextures.DustDevils, Arena.Draw.FullWindow, new Vault.Vector4(1.0f, 1.0f, 1.0f, 1.0f));


            // The three prompts share a row 70 pixels above the bottom, offset from the centre
            // line by -50, +120 and +300 pixels.
            Arena.Draw.DrawMenuButton(MenuDraw.MenuButtons.A, new Vault.Vector2(width / 2 - 50, height - 70), "Quit", new Vault.Vector4(Arena.Draw.CurrentColor, 1.0f), new Vault.Vector4(1.0f, 1.0f, 1.0f, 1.0f));
            Arena.Draw.DrawMenuButton(MenuDraw.MenuButtons.X, new Vault.Vector2(width / 2 + 120, height - 70), "Unlock", new Vault.Vector4(Arena.Draw.CurrentColor, 1.0f), new Vault.Vector4(1.0f, 1.0f, 1.0f, 1.0f));
            Arena.Draw.DrawMenuButton(MenuDraw.MenuButtons.B, new Vault.Vector2(width / 2 + 300, height - 70), "Back to game", new Vault.Vector4(Arena.Draw.CurrentColor, 1.0f), new Vault.Vector4(1.0f, 1.0f, 1.0f, 1.0f));
            Arena.Renderer.Gui.DrawString(Arena.Draw.Font34, "80 mp", new Vault.Vector2(100, height - 90), new Vault.Vector4(Arena.Draw.CurrentColor, 1.0f));
            Arena.Renderer.Gui.End();
        }
    }
}
