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
    }
}
