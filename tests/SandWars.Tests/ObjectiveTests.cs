using System;
using System.Reflection;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace SandWars.Tests
{
    /// <summary>Zone objectives (ObjectiveManager/ObjectiveSettings): the win, Next and Failed branches, and pickups.</summary>
    public class ObjectiveTests
    {
        const BindingFlags Any = BindingFlags.NonPublic | BindingFlags.Instance;
        static readonly MethodInfo uiQueue = typeof(Microsoft.Xna.Framework.Game).Assembly.GetType("Microsoft.Xna.Framework.Threading").GetMethod("Run", BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public);

        internal static War War { get { return (War)((IGameState[])typeof(global::SandWars.SandWars).GetField("states", Any).GetValue(GameDriver.Game))[(int)GameState.WarZone]; } }
        internal static WarZoneManager Zones { get { return (WarZoneManager)typeof(War).GetField("manager", Any).GetValue(War); } }
        internal static WarState WarNow { get { return (WarState)typeof(War).GetField("updateState", Any).GetValue(War); } }
        internal static ObjectiveManager Objectives { get { return Arena.AssetManager.ObjectiveManager; } }

        /// <summary>Steps until the condition holds, running the work the war's load thread queues for the UI thread
        /// (RunOneFrame does not, the game's own loop does).</summary>
        internal static void Until(Func<bool> condition, string what, double seconds = 300)
        {
            GameDriver.StepUntil(() => { uiQueue.Invoke(null, null); return condition(); }, seconds, what);
        }

        internal static void Press(Buttons button, Func<bool> until, string what)
        {
            Until(() => { GameDriver.Tap(button); return until(); }, what);
        }

        /// <summary>Title menu -> Campaign -> Start Game -> briefing -> Continue, until zone 1 runs.</summary>
        internal static void EnterWar()
        {
            GameDriver.ToTitleMenu();
            Press(Buttons.A, () => GameDriver.State == GameState.WarZone && WarNow == WarState.War, "the war");
        }

        internal static void QuitToTitle()
        {
            Press(Buttons.Start, () => WarNow == WarState.Pause, "the pause dialog");
            Press(Buttons.Y, () => GameDriver.State == GameState.Menu && Menu.MenuState == MenuState.TitleScreen, "the title menu");
        }

        [Fact]
        public void Zone1EndsWithTheDrillStandingAndTheNextBriefingFollows()
        {
            EnterWar();
            Assert.True(Objectives.Drill.ActiveItem);
            Level.WarIsOn = false;          // what WaveMaster does when the last wave is cleared
            Until(() => WarNow == WarState.CharacterScreen, "the zone 2 briefing");
            Assert.Equal(1, Zones.CurrentLevel);
            Assert.Equal(ObjectiveSettings.Objective.Survivors, Objectives.Current);
            Press(Buttons.A, () => WarNow == WarState.War, "zone 2");
            QuitToTitle();
        }

        [Fact]
        public void LosingTheDrillOpensFailed_AReplaysTheZoneWithALifeLess_BQuits()
        {
            EnterWar();
            int lives = Arena.Players.Player(0).Lives;
            Objectives.Drill.KillInstant();     // the end of the drill's death explosion
            Until(() => WarNow == WarState.Failed, "the Failed dialog");
            Assert.Equal("Drill \n was destroyed", Objectives.FailedWithWhat());
            Press(Buttons.A, () => WarNow == WarState.War, "the restarted zone");
            Assert.Equal(lives - 1, Arena.Players.Player(0).Lives);
            Assert.True(Objectives.Drill.ActiveItem);
            Assert.Equal(0, Zones.CurrentLevel);

            Objectives.Drill.KillInstant();
            Until(() => WarNow == WarState.Failed, "the Failed dialog again");
            Press(Buttons.B, () => GameDriver.State == GameState.Menu && Menu.MenuState == MenuState.TitleScreen, "the title menu");
        }

        [Fact]
        public void LaterZonesWinOnTheirOwnConditions()
        {
            GameDriver.ToTitleMenu();
            var settings = new ObjectiveSettings();
            // zone 2: every survivor the wave spawned must be delivered
            settings.SetCurrentCollection((int)ObjectiveSettings.Objective.Survivors, 2);
            Assert.False(settings.ClearedObjective(ObjectiveSettings.Objective.Survivors));
            settings.SetCurrentCollection((int)ObjectiveSettings.Objective.Survivors, 0);
            Assert.True(settings.ClearedObjective(ObjectiveSettings.Objective.Survivors));
            // zone 3: the base stands at the war's end; it fails once the base is destroyed
            Assert.True(settings.ClearedObjective(ObjectiveSettings.Objective.BuildBase));
            Objectives.HasFailed = true;
            Assert.Equal(ObjectiveSettings.ObjectiveCondition.Failed, settings.ObjectiveUpdate(ObjectiveSettings.Objective.BuildBase, 0));
            Objectives.HasFailed = false;
            // zone 4: won when the worm is no longer active
            settings.SetBossState(true);
            Assert.Equal(ObjectiveSettings.ObjectiveCondition.Idle, settings.ObjectiveUpdate(ObjectiveSettings.Objective.OlMightyBasterd, 0));
            Assert.False(settings.ClearedObjective(ObjectiveSettings.Objective.OlMightyBasterd));
            settings.SetBossState(false);
            Assert.Equal(ObjectiveSettings.ObjectiveCondition.Completed, settings.ObjectiveUpdate(ObjectiveSettings.Objective.OlMightyBasterd, 0));
            Assert.True(settings.ClearedObjective(ObjectiveSettings.Objective.OlMightyBasterd));
        }

        [Fact]
        public void FlyingOverPickupsPaysOutAndTheMultiplierClimbsWithKillsAndDropsWhenHit()
        {
            EnterWar();
            Player fly = Arena.Players.Player(0);
            long crystals = fly.Crystals, score = fly.Score;
            Item crystal = Arena.AssetManager.LevelItems.Find(i => i is Crystal);
            crystal.Position(fly.Position());
            Until(() => !crystal.ActiveItem, "the crystal picked up", 60);
            Assert.Equal(crystals + 10, fly.Crystals);
            Assert.Equal(score + 500, fly.Score);

            fly.Health = 50;
            Arena.AssetManager.SpawnChosenItem(AllItems.CashOrb, fly.Position());
            Arena.AssetManager.SpawnChosenItem(AllItems.HealthOrb, fly.Position());
            Until(() => fly.Health == 60 && fly.Crystals == crystals + 11, "both orbs picked up", 60);
            Assert.Equal(score + 520, fly.Score);

            foreach (var (kills, multiplier) in new[] { (4, 1), (5, 2), (8, 4), (15, 8) })
            {
                fly.Kills = kills;      // what each enemy's death adds to its killer
                GameDriver.Step(2);
                Assert.Equal(multiplier, fly.Multiplier);
            }
            fly.IsHit = true;
            GameDriver.Step(2);
            Assert.Equal(1, fly.Multiplier);
            QuitToTitle();
        }
    }
}
