/*
 * Worm boss enemy: each Update holds it still, faces it along headingBoss, advances the current
 * animation take, ticks the stone attack and runs its FSM. Hits are counted in two phases: while
 * mobile, more than 300 hits set the Immobilized flag; while immobilized and on the ground, a
 * second countdown takes a beak, lowers life by a third and raises Level. BossImmobilizedState
 * reads mBossHeadHits and numberOfBeaks and drives HitGround and ShapePosition, and the boss flag
 * array is how states and transitions signal it.
 */
using System;
using Vault;
using EnemyUpgrade = SandWars.EnemyLevel.EnemyUpgrade;
using DalbeNo.Graphics;
using Vault.Sheet;
using Microsoft.Xna.Framework.Graphics;
using Color = Microsoft.Xna.Framework.Color;

namespace SandWars
{
    public class Worm : AiEnemy, SubmergableEnemy, BossCharacter
    {
        private const float CollisionSize = 5.0f;
        /// <summary>
        /// One flag per BossStates value, sized by BossStates.Count; read and written through
        /// GetBossFlag and SetBossFlag.
        /// </summary>
        private bool[] bossAttacks;
        public int numberOfBeaks;
        public Vector2 headingBoss;
        /// <summary>
        /// Beaks lost so far; scoring starts with the third, and BossImmobilizedState fades the
        /// worm out after it.
        /// </summary>
        public int mBossHeadHits;
        /// <summary>
        /// Hits taken while mobile; cleared when it passes 300 and the worm goes down.
        /// </summary>
        private int mHits;
        /// <summary>
        /// A beak falls when this drops below 0, so 26 grounded hits for the first beak and 101 for
        /// each later one.
        /// </summary>
        private int mHitsImmobilized;
        public int Level;
        /// <summary>
        /// Last projectile seen, so the same bullet hitting again is ignored.
        /// </summary>
        private Projectile previous;

        private StoneThrow stoneThrow;

        /// <summary>
        /// Animation clock in take time units, added to take.start to give the frame to pose.
        /// </summary>
        private long takeTime;
        /// <summary>
        /// Cooldown for the hit sound; Update counts it down and each played sound sets it to 0.4
        /// s.
        /// </summary>
        private float canSpawnSound;
        private bool submerged;
        private bool animationConstraint;
        private long takeConstraint;
        private string currentTake;
        private string nextTake;
        private int animationMultiplier;
        private ParticleEmitterModifier modifier;
        /// <summary>
        /// Moves the collision shape, which BossImmobilizedState shifts to the beak while the worm
        /// is grounded.
        /// </summary>
        public Vector2 ShapePosition
        {
            get { return EBody.Shape.position; }
            set { EBody.Shape.position = value; }
        }

        
        public Vault.Scene.Group BeakGroup { get; private set; }
        public void Submerged(bool submerge)
        {
            submerged = submerge;
        }

        public void SetBossFlag(BossStates attack, bool trueFalse)
        {
            bossAttacks[(int)attack] = trueFalse;
        }

        public bool GetBossFlag(BossStates whichAttack)
        {
            return bossAttacks[(int)whichAttack];
        }

        public bool IsSubmerged()
        {
            return submerged;
        }

        /// <summary>
        /// Resets the worm for reuse: submerged, placed below ground, all boss flags cleared and
        /// counters back to their start values.
        /// </summary>
        public override void RestartEnemy(EnemyTypes type)
        {
            base.RestartEnemy(type);

            ((SubmergableEnemy)this).Submerged(true);
            Position(new Vector3(-150f, 0f, -60f));
            mBossHeadHits = 0;
            this.Level = 1;
            Array.Clear(bossAttacks, 0, bossAttacks.Length);
            numberOfBeaks = 3;
            mHits = 0;
            mHitsImmobilized = 25;
            HitGround = false;
        }

        private ParticleSystemPackage damageParticles;

        public Worm(Vector3 position, EnemyTypes type)
            : base(position, CollisionSize, type)
        {
            bossAttacks = new bool[(int)BossStates.Count];

            numberOfBeaks = 3;
            headingBoss = new Vector2(1, 0);
            mHitsImmobilized = 25;
            this.Level = 1;

            // Negative so the first hit plays the sound.
            canSpawnSound = -0.1f;

            currentTake = "Default";
            nextTake = string.Empty;

            animationMultiplier = 500;
            modifier = new ParticleEmitterModifier();

            Set(new Vector3(-100, 0, -80));
            ESettings.Type = type;
            ESettings.Worth = 5000;
            previous = null;
            EnemyUpgrade.UpgradeInfo upgradeFirst = new EnemyUpgrade.UpgradeInfo()
            {
                Life = 1, Speed = 1, Thrust = 1
            };

            EnemyUpgrade.UpgradeInfo upgradeSecond = new EnemyUpgrade.UpgradeInfo()
            {
                Life = 1, Speed = 1, Thrust = 1
            };

            Upgrade = new EnemyUpgrade(upgradeFirst, upgradeSecond);

            UpgradeEachLevel();
            SetLife((int)Upgrade.Life());

            stoneThrow = new StoneThrow();

            
            FbxGroup model = (FbxGroup)EBody.Model;
            // Poses the model at the start of the Default take before any Update runs.
            model.takes["Default"].Update(0L, model.nodes);
            
            ShapePosition = new Vector2(position.x, position.y);
            
            fsm = FsmHelper.FSMFetch(type, this);

            // BeakGroup is the node named joint9; if several match, the last one visited wins.
            Vault.Scene.Find.ForEach(model, "joint9", (node) => { BeakGroup = node as Vault.Scene.Group; });
            damageParticles = new ParticleSystemPackage();
            damageParticles.ParticleData = new ParticleData(200);
            damageParticles.ParticleTexture = Arena.Content.Load<Texture2D>("ParticleTexture\\bloodparticle");
            // Blood burst emitter; Hit aims its normal against the bullet's travel and moves it to
            // the impact point.
            damageParticles.ParticleEmitter = new PointEmitter(
                new Microsoft.Xna.Framework.Vector3(0,0,0),
                new Microsoft.Xna.Framework.Vector3(0f, 0f, 1f),
                0.3f, 4, 1, delegate(ref Particle particle, ref Random    random)
                    {
                        particle.Color        = Color.White;
                        particle.Mass         = 1f;
                        particle.Rotation     = (float)random.NextDouble() * 3f;
                        particle.Size         = (float)random.NextDouble() * 0.3f + 1f;
                        particle.Energy       = 1.0f;
                        particle.DeltaColor   = new Microsoft.Xna.Framework.Vector4(0);
                        particle.DeltaEnergy  = -((float)random.NextDouble() * 0.3f + 0.8f);
                        particle.DeltaRotation = 0f;
                        particle.DeltaSize    = (float)random.NextDouble() * 0.4f + 2f;
                    });
        }

        public void StoneAttackSplit(Segment firstLine, Segment secondLine)
        {
            stoneThrow.SplitAttack(firstLine, secondLine, this);
        }

        public void StoneAttack()
        {
            
            float terrainHeight = Arena.Heightmap[Position().x, Position().y];
            Vector3 emitAt = new Vector3(Position().x, Position().y, terrainHeight);

            stoneThrow.Emit(emitAt, 1.0f, this);
        }

        /// <summary>
        /// Restarts the clock on a new take and drops any queued take; an active PlayAnimationUntil
        /// constraint is left in place.
        /// </summary>
        public void PlayAnimation(string take)
        {

            takeTime = 0;
            currentTake = take;
            nextTake = string.Empty;
        }

        /// <summary>
        /// Plays a take but holds it at the constraint time until NoAnimationConstraint is called.
        /// </summary>
        public void PlayAnimationUntil(string take, long constraint)
        {
            takeTime = 0;
            currentTake = take;
            nextTake = string.Empty;
            animationConstraint = true;
            takeConstraint = constraint;
        }

        public void NoAnimationConstraint()
        {
            animationConstraint = false;
        }

        public void QueueAnimation(string take)
        {
            nextTake = take;
        }

        private void UpdateAnimation(FbxGroup fbx)
        {
            Take take = fbx.takes[currentTake];

            if (animationConstraint)
            {
                long takeNow = takeTime + take.start;

                // Clamping holds the pose: with start 100, takeTime 400 and constraint 300, the
                // take is posed at 300.
                if (takeNow > takeConstraint)
                {
                    takeNow = takeConstraint;
                }

                take.Update(takeNow, fbx.nodes);
            }
            else
            {
                long takeNow = takeTime + take.start;

                // Past the end with a take queued, the clock restarts on the queued take; with
                // none queued the time keeps growing past take.end.
                if (takeNow > take.end && nextTake.Length != 0)
                {
                    PlayAnimation(nextTake);
                    takeNow = takeTime + take.start;
                }

                take.Update(takeNow, fbx.nodes);
            }
        }

        /// <summary>
        /// True once the clock has run past the current take's end.
        /// </summary>
        public bool FinishedAnimation()
        {
            FbxGroup fbx = (FbxGroup)EBody.Model;
            Take take = fbx.takes[currentTake];

            if (takeTime + take.start > take.end)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Set by BossImmobilizedState while the downed worm lies on the ground; only then do hits
        /// count toward losing a beak.
        /// </summary>
        public bool HitGround { get; set; }

        /// <summary>
        /// Only copies the entity position into the scene group.
        /// </summary>
        public override void Commit(float elapsedSeconds)
        {
            group.Local.Position = Position();
        }

        /// <summary>
        /// Sinks the worm: terrain height minus 10 is added to z per second (-10 on ground at
        /// height 0), the group drops 0.25 per call, and once it is more than 4 below that level
        /// the worm is deactivated and killed.
        /// </summary>
        public void FadeAway(float elapsed)
        {
            float locationZ = Arena.Heightmap[Position().x, Position().y];
            locationZ -= 10;

            Position(new Vector3(Position().x, Position().y, Position().z + locationZ * elapsed));
            group.Local.Translate(new Vector3(0, 0, -0.25f));
            if (locationZ - 4f > group.Local.Position.z)
            {
                ECondition.Active = false;
                Kill();
            }
        }

        public override void Update(float elapsed)
        {                    
            // Zeroed before the FSM runs, so only forces set by the current state this frame
            // remain.
            Velocity(new Vector3(0, 0, 0));
            Force = new Vector3(0, 0, 0);
            EBody.Heading = new Vector3(headingBoss.x, headingBoss.y, 0);
            // Yaw is atan2 of the heading plus a quarter turn about z.
            group.Local.Orientation = Matrix3x3.Rotation(Vault.Math.Atan2(EBody.Heading.y, EBody.Heading.x) + Vault.Math.HalfPi, 0, 0, 1);
            // At the default 500, a 0.016 s frame adds 8 units; BossImmobilizedState raises the
            // rate to 1500.
            takeTime += (int)((float)elapsed * animationMultiplier);
            UpdateAnimation((FbxGroup)EBody.Model);

            stoneThrow.Update(elapsed);

            fsm.Update(elapsed);
            canSpawnSound -= elapsed;
        }

        public void SetAnimationMultiplier(int multiplier)
        {
            animationMultiplier = multiplier;
        }

        public override void Hit(Projectile bullet)
        {
            // Repeat hits from the same projectile object are dropped before any counting.
            if (previous != null && previous == bullet)
                return;

            previous = bullet;
            // Mobile phase: the 301st hit puts the worm down.
            if (!GetBossFlag(BossStates.Immobilized))         
            {
                mHits++;
                if (canSpawnSound < 0f)
                {
                    canSpawnSound = 0.4f;
                    Arena.SoundManager.PlaySound(SoundCue.WormIsHit, false);
                }

                ParticleEmitterModifier modifier = new ParticleEmitterModifier();
                modifier.Normal = -bullet.Velocity().Normalize();
                damageParticles.ParticleEmitter.Modify(modifier);
                damageParticles.ParticleEmitter.BurstEmit(5);
                Vector3 direction = new Vector3(modifier.Normal.X, modifier.Normal.Y, modifier.Normal.Z);
                Vector3 position = bullet.Position() - direction / 2f;
                damageParticles.ParticleEmitter.Transform = Microsoft.Xna.Framework.Matrix.CreateTranslation(position.x, position.y, position.z);
                Arena.ParticleSystemManager.Play(damageParticles, ParticleSystemID.EnemyHit);

                if (mHits > 300)
                {
                    mHits = 0;
                    SetBossFlag(BossStates.Immobilized, true);
                }
            }
            else if (HitGround)
            {
                // Hits while immobilized count only once HitGround is set; before that the bullet
                // is just killed.
                mHitsImmobilized -= 1;

                if (canSpawnSound < 0f)
                {
                    canSpawnSound = 0.4f;
                    Arena.SoundManager.PlaySound(SoundCue.WormIsHit, false);
                }

                modifier.Normal = -bullet.Velocity().Normalize();
                damageParticles.ParticleEmitter.Modify(modifier);
                damageParticles.ParticleEmitter.BurstEmit(5);
                Vector3 direction = new Vector3(modifier.Normal.X, modifier.Normal.Y, modifier.Normal.Z);
                Vector3 position = bullet.Position() - direction / 2f;
                damageParticles.ParticleEmitter.Transform = Microsoft.Xna.Framework.Matrix.CreateTranslation(position.x, position.y, position.z);
                Arena.ParticleSystemManager.Play(damageParticles, ParticleSystemID.EnemyHit);

                // A beak falls: life drops by a third of GetLife, and from the third beak on the
                // kill is scored to the shooter.
                if (mHitsImmobilized < 0)
                {
                    HitGround = false;
                    numberOfBeaks -= 1;
                    Level++;

                    if (mBossHeadHits > 1)
                    {
                        Arena.SoundManager.PlaySound("Worm_2_Death_4");
                        EnemyManager.CalcScore(ESettings.Worth, bullet.Owner);
                        ((Player)bullet.Owner).Kills += 1;
                    }
                    else
                    {
                        Arena.SoundManager.PlaySound("Worm_2_Death_4");
                    }

                    mBossHeadHits += 1;
                    ESettings.Life -= (int)GetLife() / 3;
                    // Later beaks need 101 grounded hits.
                    mHitsImmobilized = 100;
                }
            }

            bullet.Kill();
        }

        public override void BounceAPlayer(Vector2 normal, Entity entity)
        {
        }

        public override void UpgradeEachLevel()
        {
            base.UpgradeEachLevel();
        }
    }

    /// <summary>
    /// Final boss variant; BossImmobilizedState ends the boss objective and the war when this type
    /// fades.
    /// </summary>
    public class OlMightyBasterd : Worm
    {
        public OlMightyBasterd(Vector3 position)
            : base(position, EnemyTypes.OlMightyBasterd)
        {
        }
    }
}
