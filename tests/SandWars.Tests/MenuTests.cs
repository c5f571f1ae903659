/*
 * Drives the title menu with taps on the virtual pad and checks both the public menu state and
 * private fields of the menu screens, read through reflection. Go and Settle wrap each screen
 * change so taps land only after a fade has ended. Piece finds the screen object for a MenuState
 * inside the game's state array and Menu's parts array. Each test starts with ToTitleMenu, and
 * each but the full-game one ends through Back, which checks the title screen is current again.
 */
using System;
using System.IO;
using System.Reflection;
using System.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace SandWars.Tests
{
    /// <summary>The title menu and the screens it opens (Campaign is the lobby's), driven with the pad through Menu as the game joins it.</summary>
    public class MenuTests
    {
        /// <summary>
        /// Covers public and private, instance and static members, so Get can read the private
        /// fields the asserts need.
        /// </summary>
        const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

        static object Get(object o, string name)
        {
            // A Type argument reads a static field with a null target; any other object reads from
            // its runtime type. An unknown field name makes GetField return null, so GetValue
            // throws.
            Type t = o as Type ?? o.GetType();
            return t.GetField(name, Any).GetValue(o is Type ? null : o);
        }

        /// <summary>The menu screen built for the given state, as Menu holds it.</summary>
        static object Piece(MenuState state)
        {
            // Both arrays are indexed by casting an enum to int, so this relies on them being laid
            // out in GameState and MenuState order.
            var menu = ((IGameState[])Get(GameDriver.Game, "states"))[(int)GameState.Menu];
            return ((MenuPiece[])Get(menu, "mMenuParts"))[(int)state];
        }

        /// <summary>Taps the buttons, then steps until the screen change they started has faded in.</summary>
        static void Go(params Buttons[] buttons)
        {
            // The first Settle matters because taps made during a fade are ignored by the title
            // menu.
            Settle();
            foreach (var b in buttons)
                GameDriver.Tap(b);
            Settle();
        }

        /// <summary>Steps until the fade between screens is over (the title menu takes no choice while it fades).</summary>
        static void Settle()
        {
            GameDriver.StepUntil(() => !Arena.Renderer.Fade.Fading, 60, "the fade");
        }

        static void Back()
        {
            Go(Buttons.B);
            Assert.Equal(MenuState.TitleScreen, Menu.MenuState);
        }

        [Fact]
        public void HighscoreShowsTheSavedSinglePageThenCoop()
        {
            GameDriver.ToTitleMenu();
            var saved = new MemoryStream();
            // Ten entries, each a length-prefixed string and an 8-byte long: Saved0 with 100 down
            // to Saved9 with 91, so Saved0 should be read back as the first score.
            using (var w = new BinaryWriter(saved, new UTF8Encoding()))
                for (int i = 0; i < 10; i++) { w.Write("Saved" + i); w.Write(100L - i); }
            Arena.Storage.Write("SinglePlayerHighscore", saved.ToArray());

            Go(Buttons.DPadDown, Buttons.A);
            Assert.Equal(MenuState.HighScores, Menu.MenuState);
            var highscore = Piece(MenuState.HighScores);
            Assert.Equal("Saved0", Get(((Array)Get(Get(highscore, "singlePlayer"), "scores")).GetValue(0), "name"));
            // startPage is static, so it is read through the type; each A toggles it between
            // Single and Multi.
            Assert.Equal("Single", Get(highscore.GetType(), "startPage").ToString());
            GameDriver.Tap(Buttons.A);
            Assert.Equal("Multi", Get(highscore.GetType(), "startPage").ToString());
            GameDriver.Tap(Buttons.A);
            Back();
        }

        [Fact]
        public void TrophiesMovesOverTheFiveByTwoGrid()
        {
            GameDriver.ToTitleMenu();
            Go(Buttons.DPadDown, Buttons.DPadDown, Buttons.A);
            Assert.Equal(MenuState.Trophies, Menu.MenuState);
            var trophies = Piece(MenuState.Trophies);

            // an acquired trophy shows the taken image (the placeholder's gold: more green than blue), one not
            // acquired the untaken one (grey)
            int[] acquired = Arena.Players.PlayerInfo.Container[0].acquiredTrophies;
            // The clone lets the player's real trophy flags be restored once the draw is done.
            int[] saved = (int[])acquired.Clone();
            acquired[1] = 1;
            acquired[2] = 0;
            GraphicsDevice device = GameDriver.Game.GraphicsDevice;
            int width = device.PresentationParameters.BackBufferWidth, height = device.PresentationParameters.BackBufferHeight;
            Color[] pixels = new Color[width * height];
            using (RenderTarget2D target = new RenderTarget2D(device, width, height))
            {
                // Drawing into an offscreen target the size of the back buffer lets the rendered
                // pixels be read back with GetData.
                device.SetRenderTarget(target);
                ((MenuPiece)trophies).Draw();
                device.SetRenderTarget(null);
                target.GetData(pixels);
            }
            saved.CopyTo(acquired, 0);
            Func<int, int> gold = i =>
            {
                object symbol = ((Array)Get(trophies, "symbols")).GetValue(i);
                Point center = ((Rectangle)symbol.GetType().GetProperty("Destination").GetValue(symbol)).Center;
                Color pixel = pixels[center.Y * width + center.X];
                // G minus B is large for gold and close to zero for grey, so the acquired symbol
                // should score higher.
                return pixel.G - pixel.B;
            };
            int taken = gold(1), untaken = gold(2);
            Assert.True(taken > untaken, "taken " + taken + ", untaken " + untaken);

            // If the cursor starts on cell 0, Right gives 1 and Down gives 6. Down on the bottom
            // row stays on 6. Up returns to 1, Left gives 0, and a second Left wraps to 9.
            GameDriver.Tap(Buttons.DPadRight);
            GameDriver.Tap(Buttons.DPadDown);
            Assert.Equal(6, Get(trophies, "currentSelect"));
            GameDriver.Tap(Buttons.DPadDown);
            Assert.Equal(6, Get(trophies, "currentSelect"));
            GameDriver.Tap(Buttons.DPadUp);
            GameDriver.Tap(Buttons.DPadLeft);
            GameDriver.Tap(Buttons.DPadLeft);
            Assert.Equal(9, Get(trophies, "currentSelect"));
            Back();
        }

        [Fact]
        public void OptionsSetsMusicAndSoundVolumeInTheSoundManager()
        {
            GameDriver.ToTitleMenu();
            Go(Buttons.DPadDown, Buttons.DPadDown, Buttons.DPadDown, Buttons.A);
            Assert.Equal(MenuState.Options, Menu.MenuState);
            float music = Arena.SoundManager.GetMusicVolume(), sound = Arena.SoundManager.GetSoundVolume();
            // Left on the music row lowers it by 0.1. Twelve Rights on the sound row push it past
            // the top, and the value is expected to stop at 1.
            GameDriver.Tap(Buttons.DPadLeft);
            Assert.Equal(music - 0.1f, Arena.SoundManager.GetMusicVolume(), 3);
            GameDriver.Tap(Buttons.DPadDown);
            GameDriver.Tap(Buttons.DPadRight);
            Assert.Equal(sound + 0.1f, Arena.SoundManager.GetSoundVolume(), 3);
            for (int i = 0; i < 12; i++)
                GameDriver.Tap(Buttons.DPadRight);
            Assert.Equal(1f, Arena.SoundManager.GetSoundVolume(), 3);
            Back();
        }

        [Fact]
        public void TrialUnlockOpensTheMarketplaceAndExitOpensTheBuyScreen()
        {
            GameDriver.ToTitleMenu();
            Settle();
            // In trial mode, two Ups from the top entry reach the unlock entry. Its A opens the
            // marketplace while the menu stays on the title screen.
            GameDriver.Tap(Buttons.DPadUp);
            GameDriver.Tap(Buttons.DPadUp);
            GameDriver.Tap(Buttons.A);
            Assert.Equal(MenuState.TitleScreen, Menu.MenuState);
            Go(Buttons.DPadDown, Buttons.A);
            Assert.Equal(MenuState.BuyGame, Menu.MenuState);
            // X on the buy screen must leave the menu on BuyGame and the game still in trial mode,
            // even after five more steps.
            GameDriver.Tap(Buttons.X);
            GameDriver.Step(5);
            Assert.Equal(MenuState.BuyGame, Menu.MenuState);
            Assert.True(Guide.IsTrialMode);
            Back();
        }

        [Fact]
        public void FullGameHasNoUnlockEntryAndExitQuits()
        {
            GameDriver.ToTitleMenu();
            Settle();
            Guide.SimulateTrialMode = false;
            try
            {
                // Without trial mode one Up reaches Exit, whose screen answers Update with
                // GameState.End.
                GameDriver.Tap(Buttons.DPadUp);
                GameDriver.Tap(Buttons.A);
                Assert.Equal(MenuState.Exit, Menu.MenuState);
                Assert.Equal(GameState.End, ((MenuPiece)Piece(MenuState.Exit)).Update(0));
            }
            finally
            {
                // Restoring the title screen and simulated trial mode here keeps later tests
                // starting in the same state, even if an assert fails.
                Menu.MenuState = MenuState.TitleScreen;
                Guide.SimulateTrialMode = true;
            }
            Settle();
        }
    }
}
