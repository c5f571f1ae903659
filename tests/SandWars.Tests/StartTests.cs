/*
 * Checks the game's start sequence. One test drives it to the title menu and checks the Menu state
 * and a signed-in gamer. The other sets Guide's simulation flags so no storage device is found,
 * then steps the SelectStorage and NoStorageSelected screens directly with Update(0) to check the
 * states they return.
 */
using Microsoft.Xna.Framework.GamerServices;
using Xunit;

namespace SandWars.Tests
{
    /// <summary>The game's start: logo, PRESS START and sign-in, storage, intro, title menu.</summary>
    public class StartTests
    {
        [Fact]
        public void StartReachesTheTitleMenuSignedIn()
        {
            GameDriver.ToTitleMenu();
            Assert.Equal(GameState.Menu, GameDriver.State);
            Assert.True(Microsoft.Xna.Framework.GamerServices.Gamer.SignedInGamers.Count > 0);
        }

        [Fact]
        public void NoStorageDeviceAsksAndYesGoesOnNoSelectsAgain()
        {
            GameDriver.ToTitleMenu();
            var storage = Arena.Storage;
            Guide.SimulateNoStorageDevice = true;
            try
            {
                var select = new SelectStorage();
                select.Load();
                // The first Update stays in SelectStorage; only the second reports that no device
                // was chosen.
                Assert.Equal(GameState.SelectStorage, select.Update(0));
                Assert.Equal(GameState.NoStorageSelected, select.Update(0));

                var ask = new NoStorageSelected();
                ask.Load();
                Assert.Equal(GameState.NoStorageSelected, ask.Update(0));
                Assert.Equal(GameState.Intro, ask.Update(0));
                ask.Load();
                // Answering with button 1 instead of the default leads back to SelectStorage, not
                // to Intro.
                Guide.SimulateMessageBoxButton = 1;
                Assert.Equal(GameState.NoStorageSelected, ask.Update(0));
                Assert.Equal(GameState.SelectStorage, ask.Update(0));
            }
            finally
            {
                // Guide and Arena are static and shared by later tests, so the flags and the saved
                // storage are restored even when an assertion fails.
                Guide.SimulateNoStorageDevice = false;
                Guide.SimulateMessageBoxButton = null;
                Arena.Storage = storage;
            }
        }
    }
}
