using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace SandWars.Tests
{
    /// <summary>The signed-in gamer signs out during the game; SignedOut screen, then PRESS START again.</summary>
    public class SignOutTests
    {
        [Fact]
        public void SignOutAtTheTitleMenuGoesThroughSignedOutToPressStartAndSignsInAgain()
        {
            GameDriver.ToTitleMenu();
            SignedInGamer.SignOut(PlayerIndex.One);
            // Two frames let the sign-out reach the game state.
            GameDriver.Step(2);
            Assert.Equal(GameState.SignedOut, GameDriver.State);
            Assert.Equal(0, Arena.Players.PlayerInfo.NumPlayers);

            float shown = 0; // game time the SignedOut screen stays (a second)
            GameDriver.StepUntil(() => { shown += Arena.Elapsed; return GameDriver.State != GameState.SignedOut; }, 30, "the end of the SignedOut screen");
            Assert.Equal(GameState.StartGame, GameDriver.State);
            // About one second of game time, with some slack for frame steps.
            Assert.InRange(shown, 0.9f, 1.1f);
            Assert.False(Arena.Players.PlayerInfo.SignedOut);
            // Leaving the screen clears the SignedOut flag, but nobody is signed in again until
            // Start is pressed.
            Assert.Empty(Gamer.SignedInGamers);

            // PRESS START stays until a player presses: the first Start signs in, the next one is taken.
            GameDriver.Step(30);
            Assert.Equal(GameState.StartGame, GameDriver.State);
            GameDriver.ToTitleMenu();
            Assert.Single(Gamer.SignedInGamers);
            Assert.Same(Gamer.SignedInGamers[0], Arena.Players.PlayerInfo.Container[0].Gamer);
            Assert.Equal(MenuState.TitleScreen, Menu.MenuState);
        }

        [Fact]
        public void SignOutWhileTheWarLoadsEndsTheLoaderAndReturnsToPressStart()
        {
            GameDriver.ToTitleMenu();
            GameDriver.Press(Buttons.A, () => Menu.MenuState == MenuState.Campaign, "the lobby", 60);
            // Start Game, a frame at a time, until War.Load has started its loader: sign out while it loads
            GameDriver.StepUntil(() =>
            {
                Stubs.VirtualGamePad.Press(Buttons.A);
                // A is held for up to 8 frames and released for up to 2, stopping as soon as the
                // loader thread exists.
                for (int i = 0; i < 8 && Arena.LoadThread == null; i++) GameDriver.Game.RunOneFrame();   // the loader then waits for the UI thread
                Stubs.VirtualGamePad.Release(Buttons.A);
                for (int i = 0; i < 2 && Arena.LoadThread == null; i++) GameDriver.Game.RunOneFrame();
                return Arena.LoadThread != null;
            }, 60, "the loader");
            // Kept here because Arena.LoadThread is cleared once the loader ends.
            System.Threading.Thread loader = Arena.LoadThread;
            SignedInGamer.SignOut(PlayerIndex.One);
            GameDriver.StepUntil(() => GameDriver.State == GameState.StartGame, 30, "PRESS START");
            // The loader thread must actually finish, not just be dropped from Arena.
            GameDriver.StepUntil(() => !loader.IsAlive, 60, "the loader's end");
            Assert.Null(Arena.LoadThread);
            GameDriver.ToTitleMenu();
        }
    }
}
