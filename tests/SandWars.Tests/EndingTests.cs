using System;
using System.IO;
using System.Reflection;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace SandWars.Tests
{
    /// <summary>The war's end: GameEnding (outro, credits, Y skips), the high-score entry and the saved trophies.</summary>
    public class EndingTests
    {
        /// <summary>
        /// Both visibilities, so private fields of the game can be read and set.
        /// </summary>
        const BindingFlags Any = BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance;

        /// <summary>
        /// An unknown field name makes GetField return null and GetValue throw, failing the test.
        /// </summary>
        static object Field(object o, string name) { return o.GetType().GetField(name, Any).GetValue(o); }
        static void SetField(object o, string name, object value) { o.GetType().GetField(name, Any).SetValue(o, value); }

        /// <summary>(name, score) pairs of a high-score page as Highscore saves it.</summary>
        internal static Tuple<string, long>[] Page(string file)
        {
            byte[] bytes = Arena.Storage.Read(file);
            // No page saved yet gives null, and PageText then gives an empty string.
            if (bytes == null || bytes.Length == 0) return null;
            var reader = new BinaryReader(new MemoryStream(bytes));
            var page = new Tuple<string, long>[10];
            // Each entry is a length-prefixed string then an Int64, ten entries in a row; a
            // shorter file throws EndOfStreamException.
            for (int i = 0; i < page.Length; i++) page[i] = Tuple.Create(reader.ReadString(), reader.ReadInt64());
            return page;
        }

        /// <summary>A high-score page as one string, to compare before and after.</summary>
        internal static string PageText(string file) { return string.Join(",", (object[])Page(file) ?? new object[0]); }

        /// <summary>In zone 4, the debug key N (pad: DPadRight) ends the zone: the war's Next finds no further mission.</summary>
        internal static void EndWar()
        {
            // currentLevel is zero-based: 3 is zone 4, the last, so Next finds no further mission.
            SetField(Field(GameDriver.War, "manager"), "currentLevel", 3);
            GameDriver.Press(Buttons.DPadRight, () => GameDriver.WarState == WarState.GameEnding, "the ending", 30);
            // Sixty frames into the ending before the caller checks trophies and the popup.
            GameDriver.Step(60);
        }

        /// <summary>Y skips the ending: the high scores enter the war's score.</summary>
        internal static void SkipToHighScores()
        {
            GameDriver.Tap(Buttons.Y);
            GameDriver.StepUntil(() => GameDriver.State == GameState.Menu && Menu.MenuState == MenuState.HighScores, 40, "the high scores");
            GameDriver.Step(5);
        }

        [Fact]
        public void FinishedWarShowsTheEndingThenEntersTheScoreAndSavesTheTrophies()
        {
            GameDriver.ToWar();
            string gamertag = Arena.Players.PlayerInfo.Container[0].Name;
            string multiBefore = PageText("MultiPlayerHighscore");
            // a score that makes the page whatever earlier tests saved there
            Tuple<string, long>[] before = Page("SinglePlayerHighscore");
            // One above the top saved score wins the first place, e.g. a top of 500 gives 508.
            long score = (before == null ? 0 : System.Linq.Enumerable.Max(before, s => s.Item2)) + 8;
            Arena.Players.Player(0).Score = score;
            Highscore.HighscoreSave = 0;

            EndWar();
            // The ending runs inside the war zone state, not the menu.
            Assert.Equal(GameState.WarZone, GameDriver.State);
            Assert.Equal(1, Arena.Players.PlayerInfo.Container[0].acquiredTrophies[(int)TrophyCollection.FeelingThePain]);
            Assert.NotEmpty((System.Collections.IList)Field(Arena.TrophyChecker.TrophyShow, "trophiesToShow")); // the popup

            SkipToHighScores();

            Tuple<string, long>[] single = Page("SinglePlayerHighscore");
            int at = Array.FindIndex(single, s => s.Item1 == gamertag && s.Item2 == score);
            Assert.True(at >= 0, "the score is on the single-player page");
            for (int i = 0; i < single.Length; i++)
                Assert.True(i < at ? single[i].Item2 >= score : i == at || single[i].Item2 < score, "page order at " + i);
            Assert.Equal(multiBefore, PageText("MultiPlayerHighscore")); // not the co-op page

            // read back for the same gamertag, as the title screen does on the next start
            var again = new PlayerActive.PlayerContainer(Arena.Players.PlayerInfo.Container[0].Gamer);
            Assert.True(again.LoadTrophies(gamertag + "trophies"));
            Assert.Equal(1, again.acquiredTrophies[(int)TrophyCollection.FeelingThePain]);

            // B leaves the high scores for the title menu.
            GameDriver.Tap(Buttons.B);
            GameDriver.StepUntil(() => Menu.MenuState == MenuState.TitleScreen, 40, "the title menu");
        }
    }
}
