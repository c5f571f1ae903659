using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Stubs;
using Xunit;
using Xunit.Abstractions;

namespace SandWars.Tests
{
    /// <summary>Waves of enemies in the war zones (WaveMaster, LevelWaves, SpawnCoordinator, EnemyStack) and the worm boss.</summary>
    public class EnemyTests
    {
        readonly ITestOutputHelper output;
        public EnemyTests(ITestOutputHelper output) { this.output = output; }

        internal static System.Collections.Generic.List<AiEnemy> Enemies()
        {
            return GameDriver.Dynamic().Where(e => e.Type() == EntityType.Enemy).Cast<AiEnemy>().ToList();
        }

        static float Distance(AiEnemy enemy) { return (enemy.Position() - Arena.Players.Player(0).Position()).Norm(); }

        /// <summary>Zone 1: the first wave spawns what Wave1Settings lists, its crawlers chase the fly and die to its
        /// shots, and when the wave is cleared the next one starts.</summary>
        [Fact]
        public void ZoneOneWaveChasesTheFlyDiesToItsShotsAndTheNextWaveFollows()
        {
            GameDriver.ToWar();
            var waves = Arena.EnemyManager.SpawnCoordinator.WaveMaster;
            Assert.Equal(0, waves.CurrentWave);
            // count the enemies as EnemyManager.AddToScene counts them: each entry into the scene (EnemySpawn.SpawnCount
            // itself also drops on each further hit of a dying enemy, so it can't be summed with the kills)
            var inScene = new System.Collections.Generic.List<AiEnemy>();
            int spawned = 0;
            Func<int> watch = () => { var now = Enemies(); spawned += now.Count(e => !inScene.Contains(e)); inScene = now; return now.Count; };
            GameDriver.StepUntil(() => watch() > 0, 60, "the first wave");
            var first = Enemies()[0];
            // each enemy moves at up to its kind's speed and steers with its thrust (a crawler's 18-21 against 12-16)
            Assert.All(Enemies(), e => Assert.True(e.EBody.MaxSpeed > e.EBody.MaxForce, "speed " + e.EBody.MaxSpeed + ", thrust " + e.EBody.MaxForce));
            // a box reaching into a no-spawn circle from below collides with it
            var circles = Arena.EnemyManager.SpawnCoordinator.Circles;
            circles.Add(new MissionTester.EnemyData.NoSpawnCircle(new Vault.Vector3(1000, 1000, 0), 10));
            Assert.True(AiHelp.CheckForCollision(new Vault.AABB(998, 984, 4, 8)));
            circles.RemoveAt(circles.Count - 1);
            float before = Distance(first);
            for (int i = 0; i < 60; i++) { GameDriver.Step(); watch(); }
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
                watch();
                return player.TotalKills + player.Kills > 0;
            }, 90, "a kill by the fly's shots");
            VirtualGamePad.SetSticks(Vector2.Zero, Vector2.Zero);

            // clear the rest of the wave as it comes; the wave master then starts the next
            GameDriver.StepUntil(() => { watch(); foreach (var e in Enemies()) { e.InstaKill(); inScene.Remove(e); } return waves.CurrentWave == 1; }, 120, "the second wave");   // a killed enemy's object is reused for the next spawn: count it again
            Assert.Equal(12, spawned);
            GameDriver.StepUntil(() => Enemies().Count > 0, 60, "the second wave's enemies");

            // an enemy's spit from the pool, thrown as FireAtTarget throws it: it bursts at its target and hurts for a
            // tenth of a second, each time it is thrown
            var spit = (StorageEnemyGrenade)Arena.AmmoStorage.FetchBullet(AmmoStorage.ProjectileTypes.EnemyGrenade);
            for (int thrown = 0; thrown < 2; thrown++)
            {
                spit.Reset(player.Position(), new Vault.Vector3(0, 0, 0), player.Position(), Enemies()[0]);
                God.Add(spit, CollisionType.Dynamic);
                spit.Commit(0.01f);
                Assert.Equal(10f, spit.Damage);
                spit.Commit(0.05f);
                Assert.Contains(spit, GameDriver.Dynamic());
                spit.Commit(0.06f);
                Assert.DoesNotContain(spit, GameDriver.Dynamic());
            }

            GameDriver.ToTitleMenu();
        }

        /// <summary>The worm (zone 4's boss, spawned here by code at a SpawnBoss area beside the fly): its FSM searches,
        /// emerges and goes on to attack; enough damage immobilises it three times, and the third head hit kills it (it
        /// fades away and leaves the zone).</summary>
        [Fact]
        public void TheWormEmergesAttacksAndDiesToEnoughDamage()
        {
            GameDriver.ToWar();
            var player = Arena.Players.Player(0);
            var boss = Arena.EnemyManager.SpawnCoordinator.AllowedBossSpawnings;
            for (int i = 0; i < boss.Length; i++)
                boss[i] = new SpawnArea(player.Position() + new Vault.Vector3(35, 0, 0), player.Position() + new Vault.Vector3(45, 10, 0), "SpawnBoss");
            Arena.EnemyManager.CreateEnemy(new Vault.Vector3(0, 0, 0), EnemyTypes.OlMightyBasterd, 0);
            var worm = Enemies().OfType<Worm>().Single();

            var seen = new System.Collections.Generic.List<string>();
            GameDriver.StepUntil(() =>
            {
                if (!seen.Contains(worm.fsm.CurrentStateName)) seen.Add(worm.fsm.CurrentStateName);
                return seen.Count > 3;
            }, 90, "the worm's attack");
            output.WriteLine(string.Join(" -> ", seen));
            Assert.Equal(new[] { "Search", "EmergeBoss", "WormChoose" }, seen.Take(3));

            GameDriver.StepUntil(() =>
            {
                if (!worm.IsSubmerged())
                    for (int i = 0; i < 40; i++)
                        worm.Hit(new AmmoStorageProjectile(null, player, 0, 0) { AmmoPosition = worm.Position(), AmmoVelocity = new Vault.Vector3(1, 0, 0) });
                if (!seen.Contains(worm.fsm.CurrentStateName)) seen.Add(worm.fsm.CurrentStateName);
                return !worm.ECondition.Used;
            }, 300, "the worm's death");
            output.WriteLine(string.Join(" -> ", seen) + ", head hits " + worm.mBossHeadHits);
            Assert.Contains("Immobilized", seen);
            Assert.Equal(3, worm.mBossHeadHits);
            // its death ends zone 1's war; should the game go on to the next briefing, continue there, then quit
            GameDriver.StepUntil(() =>
            {
                if (GameDriver.State == GameState.WarZone && GameDriver.WarState == WarState.CharacterScreen) GameDriver.Tap(Microsoft.Xna.Framework.Input.Buttons.A); else GameDriver.Step();
                return GameDriver.State != GameState.WarZone || GameDriver.InPlay || GameDriver.WarState == WarState.Failed;
            }, 240, "the war after the worm");
            output.WriteLine("after the worm: " + GameDriver.State + " " + GameDriver.WarState);
            GameDriver.ToTitleMenu();
        }
    }
}
