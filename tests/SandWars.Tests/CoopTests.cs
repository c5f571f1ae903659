using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace SandWars.Tests
{
    /// <summary>Co-op: a second pad joins in the lobby under its own profile; the team's score and each player's trophies.</summary>
    public class CoopTests
    {
        [Fact]
        public void SecondPadJoinsAsPlayerTwoAndTheWarSavesTheTeamScoreAndEachPlayersTrophies()
        {
            GameDriver.ToTitleMenu();
            // From the title menu, A taps through Campaign until the lobby shows.
            GameDriver.Press(Buttons.A, () => Menu.MenuState == MenuState.Campaign, "the lobby", 60);
            // the second pad's A signs its own profile in, the next A joins it as player two
            GameDriver.Press(Buttons.A, () => Arena.Players.PlayerInfo.NumPlayers == 2, "player two to join", 30, PlayerIndex.Two);
            // Container[1] holds whoever joined second, so it must be pad two's profile.
            PlayerActive.PlayerContainer one = Arena.Players.PlayerInfo.Container[0], two = Arena.Players.PlayerInfo.Container[1];
            Assert.Equal(PlayerIndex.Two, two.Index);
            // Distinct profiles give distinct gamertags, which the co-op score entry joins with a
            // slash.
            Assert.NotEqual(one.Name, two.Name);

            GameDriver.StartWar();
            Assert.Contains(Arena.Players.Player(0), GameDriver.Dynamic());
            Assert.Contains(Arena.Players.Player(1), GameDriver.Dynamic());

            // Snapshot of the single page, so the co-op ending is checked to leave it unchanged.
            string single = EndingTests.PageText("SinglePlayerHighscore");
            Arena.Players.Player(0).Score = 160;
            // The team score is the sum: 160 + 200 = 360, which the co-op entry must show.
            Arena.Players.Player(1).Score = 200;
            // player two holds every weapon at its top level, so the ending gives Tech Guy to player two alone
            foreach (SelectableUpgrades weapon in new[] { SelectableUpgrades.Laser, SelectableUpgrades.Flamer, SelectableUpgrades.GrenadeLauncher })
                Arena.Players.Player(1).Upgrades.SetLevel(weapon, 3);

            // the war ends as in EndingTests: zone 4, DPadRight, Y skips the ending
            EndingTests.EndWar();
            EndingTests.SkipToHighScores();

            // Names longer than ten characters are cut, e.g. a twelve-letter name keeps its first
            // ten.
            Func<string, string> trim = name => name.Substring(0, Math.Min(10, name.Length)); // as Highscore shows a name
            Assert.Contains(EndingTests.Page("MultiPlayerHighscore"), s => s.Item1 == trim(one.Name) + "/" + trim(two.Name) && s.Item2 == 360);
            Assert.Equal(single, EndingTests.PageText("SinglePlayerHighscore"));
            GameDriver.Tap(Buttons.A); // turns the high scores, shown on the co-op page, back to the single page they open on

            // each player's trophies, read back from the file named after their own gamertag
            foreach (var player in new[] { one, two })
            {
                // A fresh container reads the trophies from storage, not from the in-game state.
                var again = new PlayerActive.PlayerContainer(player.Gamer);
                Assert.True(again.LoadTrophies(player.Name + "trophies"));
                Assert.Equal(1, again.acquiredTrophies[(int)TrophyCollection.AlphaTeam]);
                // Tech Guy goes to player two only, as only its upgrades were raised.
                Assert.Equal(player == two ? 1 : 0, again.acquiredTrophies[(int)TrophyCollection.Techguy]);
            }

            // back to the title menu, through the lobby (B there drops player two); player two's pad signs out
            GameDriver.ToTitleMenu();
            GameDriver.Press(Buttons.A, () => Menu.MenuState == MenuState.Campaign, "the lobby", 60);
            // Leaving the lobby with B drops player two, so only one player remains before the
            // sign-out.
            GameDriver.ToTitleMenu();
            SignedInGamer.SignOut(PlayerIndex.Two);
            // Two frames let the game react to the sign-out.
            GameDriver.Step(2);
            Assert.Equal(1, Arena.Players.PlayerInfo.NumPlayers);
            Assert.Equal(GameState.Menu, GameDriver.State);
            // Only pad one's profile remains signed in.
            Assert.Single(Gamer.SignedInGamers);
        }
    }
}
