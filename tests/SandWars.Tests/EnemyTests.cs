using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Stubs;
using System.Reflection;
using Microsoft.Xna.Framework.Input;
using Xunit;
using Xunit.Abstractions;

namespace SandWars.Tests
{
    /// <summary>Waves of enemies in the war zones (WaveMaster, LevelWaves, SpawnCoordinator, EnemyStack) and the worm boss.</summary>
    public class EnemyTests
    {
        readonly ITestOutputHelper output;
        public EnemyTests(ITestOutputHelper output) { this.output = output; }

        static readonly FieldInfo warState = typeof(War).GetField("updateState", BindingFlags.NonPublic | BindingFlags.Instance);
        static War TheWar { get { return (War)((IGameState[])typeof(global::SandWars.SandWars).GetField("states", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(GameDriver.Game))[(int)GameState.WarZone]; } }
        static WarState WarNow { get { return (WarState)warState.GetValue(TheWar); } }

        /// <summary>From the title menu through Campaign, Start Game and the briefing into zone 1's war.</summary>
        static void ToWar()
        {
            GameDriver.ToTitleMenu();
            GameDriver.StepUntil(() => { GameDriver.Tap(Buttons.A); GameDriver.Step(20); return Menu.MenuState == MenuState.Campaign; }, 60, "the lobby");
            GameDriver.StepUntil(() => { GameDriver.Tap(Buttons.A); GameDriver.Step(20); return GameDriver.State == GameState.WarZone; }, 60, "the war zone");
            GameDriver.StepUntil(() => { GameDriver.Tap(Buttons.A); GameDriver.Step(10); return WarNow == WarState.War; }, 300, "the war");
        }

        static System.Collections.Generic.List<AiEnemy> Enemies()
        {
            var list = new System.Collections.Generic.List<AiEnemy>();
            for (var e = Arena.Connect.DynamicEntities; e != null; e = e.Next)
                if (e.Data.Type() == EntityType.Enemy) list.Add((AiEnemy)e.Data);
            return list;
        }

        static float Distance(AiEnemy enemy) { return (enemy.Position() - Arena.Players.Player(0).Position()).Norm(); }

        /// <summary>Zone 1: the first wave spawns what Wave1Settings lists, its crawlers chase the fly and die to its
        /// shots, and when the wave is cleared the next one starts.</summary>
        [Fact]
        public void ZoneOneWaveChasesTheFlyDiesToItsShotsAndTheNextWaveFollows()
        {
            ToWar();
            var waves = Arena.EnemyManager.SpawnCoordinator.WaveMaster;
            Assert.Equal(0, waves.CurrentWave);
            GameDriver.StepUntil(() => Enemies().Count > 0, 60, "the first wave");
            var first = Enemies()[0];
            float before = Distance(first);
            GameDriver.Step(60);
            output.WriteLine("chase " + before + " -> " + Distance(first) + " at " + first.Position() + " fly " + Arena.Players.Player(0).Position());
            Assert.True(Distance(first) < before, "the crawler comes at the fly");

            var player = Arena.Players.Player(0);
            GameDriver.StepUntil(() =>
            {
                var near = Enemies().OrderBy(Distance).FirstOrDefault();
                if (near != null)
                {
                    var d = near.Position() - player.Position();
                    VirtualGamePad.SetSticks(Vector2.Zero, Vector2.Normalize(new Vector2(d.x, d.y)));
                }
                return player.TotalKills + player.Kills > 0;
            }, 90, "a kill by the fly's shots");
            VirtualGamePad.SetSticks(Vector2.Zero, Vector2.Zero);

            // clear the rest of the wave as it comes; the wave master then starts the next
            GameDriver.StepUntil(() => { foreach (var e in Enemies()) e.InstaKill(); return waves.CurrentWave == 1; }, 120, "the second wave");
            output.WriteLine("spawned " + EnemySpawn.SpawnCount);
            Assert.Equal(12, EnemySpawn.SpawnCount);
            GameDriver.StepUntil(() => Enemies().Count > 0, 60, "the second wave's enemies");

            GameDriver.Tap(Buttons.Start);
            GameDriver.StepUntil(() => { GameDriver.Tap(Buttons.Y); return GameDriver.State == GameState.Menu; }, 60, "the title menu");
        }
    }
}
