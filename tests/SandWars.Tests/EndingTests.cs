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
        const BindingFlags Any = BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance;

        static object Field(object o, string name) { return o.GetType().GetField(name, Any).GetValue(o); }
        static void SetField(object o, string name, object value) { o.GetType().GetField(name, Any).SetValue(o, value); }
        static War War { get { return (War)((IGameState[])Field(GameDriver.Game, "states"))[(int)GameState.WarZone]; } }
        static WarState WarUpdateState { get { return (WarState)Field(War, "updateState"); } }

        static readonly MethodInfo runQueued = typeof(Microsoft.Xna.Framework.Game).Assembly.GetType("Microsoft.Xna.Framework.Threading").GetMethod("Run", BindingFlags.NonPublic | BindingFlags.Static);

        /// <summary>Steps a frame and then, as MonoGame's run loop does after each tick, runs what the load thread queued for this thread.</summary>
        static void Step() { GameDriver.Step(); runQueued.Invoke(null, null); }

        /// <summary>(name, score) pairs of a high-score page as Highscore saves it.</summary>
        static Tuple<string, long>[] Page(string file)
        {
            byte[] bytes = Arena.Storage.Read(file);
            if (bytes == null || bytes.Length == 0) return null;
            var reader = new BinaryReader(new MemoryStream(bytes));
            var page = new Tuple<string, long>[10];
            for (int i = 0; i < page.Length; i++) page[i] = Tuple.Create(reader.ReadString(), reader.ReadInt64());
            return page;
        }

        /// <summary>Title menu -> Campaign -> Start Game -> the briefing -> Continue: zone 1 of a one-player war.</summary>
        static void ToWar()
        {
            GameDriver.ToTitleMenu();
            T(); GameDriver.StepUntil(() => { GameDriver.Tap(Buttons.A); return Menu.MenuState == MenuState.Campaign; }, 40, "the lobby");
            T(); GameDriver.StepUntil(() => { GameDriver.Tap(Buttons.A); return GameDriver.State == GameState.WarZone; }, 40, "the war");
            T(); GameDriver.StepUntil(() =>
            {
                Step();
                if (!((CharacterScreen)Field(War, "mCharacterScreen")).IsBackgroundLoading) GameDriver.Tap(Buttons.A);
                return WarUpdateState == WarState.War;
            }, 300, "zone 1");
        }

        static DateTime t0 = DateTime.Now; static void T([System.Runtime.CompilerServices.CallerLineNumber] int l = 0) { Console.Error.WriteLine("DBG " + l + " " + (DateTime.Now - t0).TotalSeconds); }
        [Fact]
        public void FinishedWarShowsTheEndingThenEntersTheScoreAndSavesTheTrophies()
        {
            ToWar();
            string gamertag = Arena.Players.PlayerInfo.Container[0].Name;
            Tuple<string, long>[] multiBefore = Page("MultiPlayerHighscore");
            Arena.Players.Player(0).Score = 8;
            Highscore.HighscoreSave = 0;

            // zone 4 is done: the war's Next finds no further mission
            SetField(Field(War, "manager"), "currentLevel", 3);
            SetField(War, "updateState", WarState.Next);
            T(); GameDriver.StepUntil(() => WarUpdateState == WarState.GameEnding, 20, "the ending");
            GameDriver.Step(60);
            Assert.Equal(GameState.WarZone, GameDriver.State);
            Assert.Equal(1, Arena.Players.PlayerInfo.Container[0].acquiredTrophies[(int)TrophyCollection.FeelingThePain]);

            GameDriver.Tap(Buttons.Y);
            T(); GameDriver.StepUntil(() => GameDriver.State == GameState.Menu && Menu.MenuState == MenuState.HighScores, 40, "the high scores");
            GameDriver.Step(5);

            Tuple<string, long>[] single = Page("SinglePlayerHighscore");
            int at = Array.FindIndex(single, s => s.Item1 == gamertag && s.Item2 == 8);
            Assert.True(at >= 0, "the score is on the single-player page");
            for (int i = 0; i < single.Length; i++)
                Assert.True(i < at ? single[i].Item2 >= 8 : i == at || single[i].Item2 < 8, "page order at " + i);
            Assert.Equal(multiBefore == null ? null : string.Join(",", multiBefore), Page("MultiPlayerHighscore") == null ? null : string.Join(",", Page("MultiPlayerHighscore")));

            // read back for the same gamertag, as the title screen does on the next start
            var again = new PlayerActive.PlayerContainer(Arena.Players.PlayerInfo.Container[0].Gamer);
            Assert.True(again.LoadTrophies(gamertag + "trophies"));
            Assert.Equal(1, again.acquiredTrophies[(int)TrophyCollection.FeelingThePain]);

            GameDriver.Tap(Buttons.B);
            T(); GameDriver.StepUntil(() => Menu.MenuState == MenuState.TitleScreen, 40, "the title menu");
        }
    }
}
