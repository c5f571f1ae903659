using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;
using Stubs;
using Xunit;

namespace SandWars.Tests
{
    /// <summary>The war loop (War, WarZoneLevel, PlayerConnector, Gun, God's responses) and its debug keys.</summary>
    public class WarTests
    {
        [Fact]
        public void ZoneOneSteersFiresLosesALifeAndPauses()
        {
            GameDriver.ToWar();
            Player p = Arena.Players.Player(0);

            // the left stick steers (screen right is world -x, as Hover turns it)
            Vault.Vector3 start = p.Position();
            VirtualGamePad.SetSticks(new Vector2(1, 0), Vector2.Zero);
            GameDriver.Step(2);
            VirtualGamePad.SetSticks(Vector2.Zero, Vector2.Zero);
            // The threshold of 0.01 allows for float noise.
            Assert.True(p.Position().x < start.x - 0.01f, "steering moved " + start.x + " -> " + p.Position().x);

            // the right stick aims and fires: a laser of the player's flies and hurts a crawler through BulletEnemy
            AiEnemy enemy = null;
            // The assignment inside the condition keeps the first crawler found.
            GameDriver.StepUntil(() => (enemy = GameDriver.Dynamic().OfType<AiEnemy>().FirstOrDefault()) != null, 60, "a crawler");
            float life = enemy.ESettings.Life;
            bool shot = false;
            GameDriver.StepUntil(() =>
            {
                Vault.Vector3 d = enemy.Position() - p.Position();
                // x is negated because screen right is world −x.
                VirtualGamePad.SetSticks(Vector2.Zero, Vector2.Normalize(new Vector2(-d.x, d.y)));
                GameDriver.Step();
                // The flag accumulates because the laser may have hit and gone by the frame in
                // which the life drops.
                shot |= GameDriver.Dynamic().OfType<Projectile>().Any(b => b.Owner == p);
                return enemy.ESettings.Life < life;
            }, 60, "a shot to hit the crawler");
            VirtualGamePad.SetSticks(Vector2.Zero, Vector2.Zero);
            Assert.True(shot);

            // a grenade of the launcher's pool, fired as Gun fires it: its sixth hit ends its explosion, and fired again,
            // its first hit starts a whole one
            var grenade = (StorageGrenade)Arena.AmmoStorage.FetchBullet(AmmoStorage.ProjectileTypes.Grenade);
            for (int fired = 0; fired < 2; fired++)
            {
                // Reset rearms the grenade from the pool, so each round starts a fresh explosion.
                grenade.Reset(p.Position(), new Vault.Vector3(100, 0, 0), p.Position() + new Vault.Vector3(40, 0, 0), p, 10);
                God.Add(grenade, CollisionType.Dynamic);
                for (int hit = 1; hit <= 6; hit++)
                {
                    grenade.Kill();
                    // The grenade stays among the dynamic objects until its sixth Kill.
                    Assert.Equal(hit < 6, GameDriver.Dynamic().Contains(grenade));
                }
            }

            // no health costs a life; about 3 s later the fly respawns whole at a spawn point
            GameDriver.StepUntil(() => !p.IsDead, 30, "the fly alive");   // the crawlers may have killed it meanwhile
            int lives = p.Lives;
            // Health is zeroed only while the fly is alive, so one death is counted.
            GameDriver.StepUntil(() => { if (!p.IsDead) p.Health = 0; return p.Lives < lives; }, 30, "a life lost");
            Assert.Equal(lives - 1, p.Lives);
            GameDriver.StepUntil(() => p.Health == 100, 30, "the respawn");
            Assert.False(p.IsDead);
            // Respawning puts the fly somewhere other than the origin.
            Assert.NotEqual(0f, p.Position().x * p.Position().x + p.Position().y * p.Position().y);

            // Start pauses, B resumes, Start and Y quit to the title menu
            GameDriver.Press(Buttons.Start, () => GameDriver.WarState == WarState.Pause, "the pause dialog", 10);
            GameDriver.Press(Buttons.B, () => GameDriver.WarState == WarState.War, "the war to resume", 10);
            GameDriver.QuitWar();
            Assert.Equal(GameState.Menu, GameDriver.State);
        }

        [Fact]
        public void DebugShouldersBringTheNextWaveAndMuteUntilPressedAgain()
        {
            GameDriver.ToWar();
            WaveMaster waves = Arena.EnemyManager.SpawnCoordinator.WaveMaster;
            int wave = waves.CurrentWave;
            GameDriver.Tap(Buttons.RightShoulder);
            Assert.Equal(wave + 1, waves.CurrentWave);

            // the left shoulder mutes; pressed again, the sound comes back at the volume the options set
            float volume = Arena.SoundManager.GetSoundVolume();
            // 0.3 is distinct from the current volume, so the unmute check below shows the
            // options' value came back. The original volume is restored afterwards.
            Arena.SoundManager.SetSoundVolume(0.3f);
            GameDriver.Tap(Buttons.LeftShoulder);
            Assert.Equal(0f, SoundEffect.MasterVolume);
            GameDriver.Tap(Buttons.LeftShoulder);
            Assert.Equal(0.3f, SoundEffect.MasterVolume, 3);
            Arena.SoundManager.SetSoundVolume(volume);
            GameDriver.QuitWar();
        }
    }
}
