/*
 * Drives the crawler enemy's model animation, dust trail and walking sound on top of AiEnemy. Each
 * Update moves a sand-dust emitter behind the body and scales its spawn rate with speed. It also
 * updates a walking-sound pool shared by all crawlers and advances the current model take. Attack,
 * Die and RestartEnemy only switch the take and start or stop the dust. UpdateAnimation returns
 * from attack to walk once the attack take runs past its end. The two subclasses fix type, worth
 * and radius, roll speed and thrust per player count, and apply the scaled stats in
 * UpgradeEachLevel.
 */
using System;

using Vault;
using Microsoft.Xna.Framework;
using DalbeNo;
using DalbeNo.Graphics;

namespace SandWars
{
    public class Crawler : AiEnemy
    {
        /// <summary>
        /// Ticks into the current take, wrapped to the take's length. It is not reset when the take
        /// changes, so a new take starts from the leftover offset.
        /// </summary>
        long animationTime;
        /// <summary>
        /// Unwrapped start plus animationTime from the last Animate call. The attack branch
        /// compares it with take.end to spot the first frame past the end.
        /// </summary>
        long savedEndTime;

        FbxGroup fbx;
        Take take;
        Animation currentAnimation;
        enum Animation
        {
            Walk,
            Attack,
            Die,
        }

        /// <summary>
        /// Static, so one cue pool serves every crawler. Update feeds it this enemy each frame and
        /// Commit plays it.
        /// </summary>
        static CuePool crawlerWalkingSound = new CuePool ( "Crawler_1_walking" , 5 ) ;
        ParticleSystemPackage ppEnemyWalk;

        public Crawler(Vault.Vector3 position, EnemyTypes type, int worth, float radius)
            : base( position , radius , type )
        {

            this.ESettings.Type = type;
            this.ESettings.Worth = worth;

            Sound.deathSoundUnitName = SoundUnits.CrawlerDying;

            // The as-cast yields null if the body model is not an FbxGroup, and the takes lookups
            // below would then throw.
            fbx = (EBody.Model as FbxGroup);
            currentAnimation = Animation.Walk;
            take = fbx.takes["Take 001"];

            EBody.HeightAboveGround = 0.5f;

            ppEnemyWalk = new ParticleSystemPackage();
            ppEnemyWalk.ParticleData = new ParticleData(20);
            // The dust only starts in RestartEnemy, which places this emitter and starts emitting.
            ppEnemyWalk.ParticleEmitter = FindEmitter.EnemyWalk(7);
            ppEnemyWalk.ParticleTexture = Arena.Content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("ParticleTexture\\SandParticleSmall");
        }

        public override void Attack()
        {
            currentAnimation = Animation.Attack;
            take = fbx.takes["Take 002"];
        }

        public override void InstaKill()
        {
            base.InstaKill();

            // The dust emitter keeps running otherwise, so both the kill and die paths end it.
            ppEnemyWalk.ParticleEmitter.EndEmit();
        }

        public override void Die()
        {
            ppEnemyWalk.ParticleEmitter.EndEmit();
            currentAnimation = Animation.Die;
            // Die holds the first frame of this take, because UpdateAnimation no longer advances
            // time for it.
            take = fbx.takes["Default"];
        }

        public override void RestartEnemy(EnemyTypes type)
        {
            base.RestartEnemy(type);

            currentAnimation = Animation.Walk;
            take = fbx.takes["Take 001"];
            // The emitter sits 1.5 above the body and 2 units back along the heading, e.g. body
            // (10,0,0) with heading (1,0,0) gives (8,0,1.5). Update repeats this every frame.
            ppEnemyWalk.ParticleEmitter.Transform = Matrix.CreateTranslation(new Vault.Vector3(EBody.Position.x, EBody.Position.y, EBody.Position.z + 1.5f) - EBody.Heading * 2);
            ppEnemyWalk.ParticleEmitter.Emit();
            Arena.ParticleSystemManager.Play(ppEnemyWalk, ParticleSystemID.EnemyWalk);

        }

        /// <summary>
        /// Update function.
        /// </summary>
        /// <param name="elapsed"></param>
        public override void Update(float elapsed)
        {
            base.Update(elapsed);

            ppEnemyWalk.ParticleEmitter.Transform = Matrix.CreateTranslation(new Vault.Vector3(EBody.Position.x, EBody.Position.y, EBody.Position.z + 1.5f) - EBody.Heading * 2);
            float velocity = EBody.Velocity.NormSquared();
            // NormSquared then Sqrt gives the speed, and the spawn rate is three per unit of
            // speed. A velocity of (3,4,0) gives 15 per second, and a stopped crawler emits
            // nothing.
            ppEnemyWalk.ParticleEmitter.SpawnsPerSecond = Vault.Math.Sqrt(velocity) * 3;

            crawlerWalkingSound.Update(this);

            UpdateAnimation(elapsed);
        }

        protected void UpdateAnimation(float elapsed)
        {
            switch (currentAnimation)
            {
                case Animation.Walk:
                    // Walk playback scales with speed over MaxSpeed. At half of MaxSpeed time
                    // advances 750 ticks per second of elapsed; at full speed it advances 1500.
                    float multiplier = this.Velocity().Norm() / EBody.MaxSpeed * 1500;
                    Animate(elapsed, multiplier);
                    break;

                case Animation.Attack:
                    // Attack plays at a fixed rate, whatever the movement.
                    multiplier = 2500f;
                    Animate(elapsed, multiplier);

                    // change animation back to walking
                    if (savedEndTime > take.end)
                    {
                        currentAnimation = Animation.Walk;
                        take = fbx.takes["Take 001"];
                    }
                    break;

                case Animation.Die:

                    // The pose is re-applied at take.start every frame, holding the death pose
                    // still.
                    take.Update(take.start, fbx.nodes);
                    break;
            }
        }
        /// <summary>
        /// Animate the model.
        /// </summary>
        /// <param name="elapsed"></param>
        /// <param name="multiplier"></param>
        private void Animate(float elapsed, float multiplier)
        {
            // Example: take 0..1000, animationTime 900, elapsed 0.05 and multiplier 2500 add 125,
            // giving 1025.
            animationTime += (long)(elapsed * multiplier);
            // Captured before wrapping, so with the numbers above savedEndTime is 1025. That is
            // past end 1000, which ends an attack.
            savedEndTime = take.start + animationTime;

            // Wraps 1025 to 25. A take whose end equals its start would make this a division by
            // zero.
            animationTime %= take.end - take.start;
            take.Update(take.start + animationTime, fbx.nodes);
        }
        /// <summary>
        /// Commit.
        /// </summary>
        /// <param name="elapsedSeconds"></param>
        public override void Commit(float elapsedSeconds)
        {
            base.Commit(elapsedSeconds);
            crawlerWalkingSound.Play(this);
        }
        /// <summary>
        /// Upgrade each level.
        /// </summary>
        public override void UpgradeEachLevel()
        {
            base.UpgradeEachLevel();
        }
    };

    public class CrawlerNormal : Crawler
    {
        public CrawlerNormal(Vault.Vector3 position) : base(position, EnemyTypes.Crawler, 10, 2.5f)
        {
            // Set the upgrades.
            if (Arena.Players.PlayerCount == 1)
            {
                // Speed and thrust are rolled once per crawler. The end stats add 40 to each, so
                // the level range stays relative to the roll. Player counts other than one or two
                // skip both branches.
                float speed = Arena.Random.Next(18, 22);
                float thrust = Arena.Random.Next(12, 17);
                Upgrade = new EnemyLevel.EnemyUpgrade(
                    // Initial stats for the first level.
                    new EnemyLevel.EnemyUpgrade.UpgradeInfo { Life = 1.8f, Speed = speed, Thrust = thrust },
                    // End stats for the last level.
                    new EnemyLevel.EnemyUpgrade.UpgradeInfo { Life = 6.5f, Speed = speed + 40, Thrust = thrust + 40 });
            }
            else if (Arena.Players.PlayerCount == 2)
            {
                float speed = Arena.Random.Next(18, 22);
                float thrust = Arena.Random.Next(12, 17);
                Upgrade = new EnemyLevel.EnemyUpgrade(
                    // Initial stats for the first level.
                    new EnemyLevel.EnemyUpgrade.UpgradeInfo { Life = 2.5f, Speed = speed, Thrust = thrust },
                    // End stats for the last level.
                    new EnemyLevel.EnemyUpgrade.UpgradeInfo { Life = 8, Speed = speed + 40, Thrust = thrust + 40 });
            }

            // The state machine is fetched after the upgrade is set.
            fsm = FsmHelper.FSMFetch(EnemyTypes.Crawler, this);
        }

        public override void UpgradeEachLevel()
        {
            // The cast truncates, so a life of 1.8 becomes 1 and 6.5 becomes 6.
            this.SetLife((int)Upgrade.Life());
            this.SetSpeedVariables(Upgrade.Speed(), Upgrade.Thrust());
        }
    };


    public class CrawlerNormalAttackBase : Crawler
    {
        /// <summary>
        /// Worth 40 instead of 10, with a larger radius, lower speeds and more life than
        /// CrawlerNormal.
        /// </summary>
        public CrawlerNormalAttackBase(Vault.Vector3 position) : base(position, EnemyTypes.CrawlerBaseAttack, 40, 3.5f)
        {
            // Set the upgrades.
            if (Arena.Players.PlayerCount == 1)
            {
                float speed = Arena.Random.Next(6, 8);
                float thrust = Arena.Random.Next(6, 8);
                Upgrade = new EnemyLevel.EnemyUpgrade(
                    // Initial stats for the first level.
                    new EnemyLevel.EnemyUpgrade.UpgradeInfo { Life = 4, Speed = speed, Thrust = thrust },
                    // End stats for the last level.
                    new EnemyLevel.EnemyUpgrade.UpgradeInfo { Life = 16, Speed = speed + 8, Thrust = thrust + 8 });
            }
            else if (Arena.Players.PlayerCount == 2)
            {
                float speed = Arena.Random.Next(8, 10);
                float thrust = Arena.Random.Next(8, 10);
                Upgrade = new EnemyLevel.EnemyUpgrade(
                    // Initial stats for the first level.
                    new EnemyLevel.EnemyUpgrade.UpgradeInfo { Life = 6, Speed = speed, Thrust = thrust },
                    // End stats for the last level.
                    new EnemyLevel.EnemyUpgrade.UpgradeInfo { Life = 22, Speed = speed + 12, Thrust = thrust + 12 });
            }

            fsm = FsmHelper.FSMFetch(EnemyTypes.CrawlerBaseAttack, this);
        }

        public override void UpgradeEachLevel()
        {
            this.SetLife((int)Upgrade.Life());
            this.SetSpeedVariables(Upgrade.Speed(), Upgrade.Thrust());
        }
    }
}
