/*
 * Tests the zone objectives in the running game. War's private manager field is read by reflection
 * to see which zone is current. Wins and failures are set off by changing what the game watches
 * (Level.WarIsOn, the drill's KillInstant) and are then awaited frame by frame. Conditions of the
 * later zones are checked on a fresh ObjectiveSettings, with no war running. The pickup test moves
 * items onto the fly and reads back crystals, score, health and multiplier.
 */
using System.Reflection;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace SandWars.Tests
{
    /// <summary>Zone objectives (ObjectiveManager/ObjectiveSettings): the win, Next and Failed branches, and pickups.</summary>
    public class ObjectiveTests
    {
        /// <summary>
        /// A private instance field of War, read from the War state that GameDriver takes out of
        /// the game's states.
        /// </summary>
        static readonly FieldInfo manager = typeof(War).GetField("manager", BindingFlags.NonPublic | BindingFlags.Instance);
        internal static WarZoneManager Zones { get { return (WarZoneManager)manager.GetValue(GameDriver.War); } }
        internal static WarState WarNow { get { return GameDriver.WarState; } }
        internal static ObjectiveManager Objectives { get { return Arena.AssetManager.ObjectiveManager; } }

        [Fact]
        public void Zone1EndsWithTheDrillStandingAndTheNextBriefingFollows()
        {
            GameDriver.ToWar();
            // At the start of zone 1 the drill stands.
            Assert.True(Objectives.Drill.ActiveItem);
            Level.WarIsOn = false;          // what WaveMaster does when the last wave is cleared
            GameDriver.StepUntil(() => WarNow == WarState.CharacterScreen, 300, "the zone 2 briefing");
            // After zone 1 is won the zone index moves to 1 and the objective becomes Survivors,
            // shown on the next briefing.
            Assert.Equal(1, Zones.CurrentLevel);
            Assert.Equal(ObjectiveSettings.Objective.Survivors, Objectives.Current);
            GameDriver.Press(Buttons.A, () => WarNow == WarState.War, "zone 2");
            GameDriver.QuitWar();
        }

        [Fact]
        public void LosingTheDrillOpensFailed_AReplaysTheZoneWithALifeLess_BQuits()
        {
            GameDriver.ToWar();
            // Kept so the life that the replay costs can be checked.
            int lives = Arena.Players.Player(0).Lives;
            Objectives.Drill.KillInstant();     // the end of the drill's death explosion
            GameDriver.StepUntil(() => WarNow == WarState.Failed, 300, "the Failed dialog");
            // An exact match, including the space and line break in the text.
            Assert.Equal("Drill \n was destroyed", Objectives.FailedWithWhat());
            GameDriver.Press(Buttons.A, () => WarNow == WarState.War, "the restarted zone");
            // Replaying keeps the zone index at 0, takes one life and stands the drill up again.
            Assert.Equal(lives - 1, Arena.Players.Player(0).Lives);
            Assert.True(Objectives.Drill.ActiveItem);
            Assert.Equal(0, Zones.CurrentLevel);

            Objectives.Drill.KillInstant();
            GameDriver.StepUntil(() => WarNow == WarState.Failed, 300, "the Failed dialog again");
            // B on Failed goes back to the title menu, where ToWar began.
            GameDriver.Press(Buttons.B, () => GameDriver.State == GameState.Menu && Menu.MenuState == MenuState.TitleScreen, "the title menu");
        }

        [Fact]
        public void LaterZonesWinOnTheirOwnConditions()
        {
            // ObjectiveSettings is tested on its own here; the game is only brought to a known
            // state.
            GameDriver.ToTitleMenu();
            var settings = new ObjectiveSettings();
            // zone 2: every survivor the wave spawned must be delivered
            settings.SetCurrentCollection((int)ObjectiveSettings.Objective.Survivors, 2);
            Assert.False(settings.ClearedObjective(ObjectiveSettings.Objective.Survivors));
            settings.SetCurrentCollection((int)ObjectiveSettings.Objective.Survivors, 0);
            Assert.True(settings.ClearedObjective(ObjectiveSettings.Objective.Survivors));
            // zone 3: the base stands at the war's end; it fails once the base is destroyed
            Assert.True(settings.ClearedObjective(ObjectiveSettings.Objective.BuildBase));
            // HasFailed lives on the shared ObjectiveManager, so it is cleared again straight
            // after the check.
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
            GameDriver.ToWar();
            Player fly = Arena.Players.Player(0);
            long crystals = fly.Crystals, score = fly.Score;
            Item crystal = Arena.AssetManager.LevelItems.Find(i => i is Crystal);
            // Moving the crystal onto the fly lets the game's own update pick it up: 10 crystals
            // and 500 points.
            crystal.Position(fly.Position());
            GameDriver.StepUntil(() => !crystal.ActiveItem, 60, "the crystal picked up");
            Assert.Equal(crystals + 10, fly.Crystals);
            Assert.Equal(score + 500, fly.Score);

            // From 50 health, the health orb raises it to 60 and the cash orb adds one crystal;
            // together the orbs add 20 points to the crystal's 500.
            fly.Health = 50;
            Arena.AssetManager.SpawnChosenItem(AllItems.CashOrb, fly.Position());
            Arena.AssetManager.SpawnChosenItem(AllItems.HealthOrb, fly.Position());
            GameDriver.StepUntil(() => fly.Health == 60 && fly.Crystals == crystals + 11, 60, "both orbs picked up");
            Assert.Equal(score + 520, fly.Score);

            // Kill counts against the expected multiplier: 4 gives 1, 5 gives 2, 8 gives 4 and 15
            // gives 8.
            foreach (var (kills, multiplier) in new[] { (4, 1), (5, 2), (8, 4), (15, 8) })
            {
                fly.Kills = kills;      // what each enemy's death adds to its killer
                // Two frames let the player's update work the multiplier out again from Kills.
                GameDriver.Step(2);
                Assert.Equal(multiplier, fly.Multiplier);
            }
            // Being hit drops the multiplier back to 1, however many kills there are.
            fly.IsHit = true;
            GameDriver.Step(2);
            Assert.Equal(1, fly.Multiplier);
            GameDriver.QuitWar();
        }
    }
}
