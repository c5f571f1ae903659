/*
 * Finite-state-machine states and transitions for AI enemies and the boss worm. Boss states talk
 * to transitions through flags on BossCharacter: the search state sets TargetSearch once the worm
 * is placed, the close attack sets HasFired when it ends, and the long-range transition reads
 * Long. The bounce-avoidance state asks a PathRedirector for a detour point on a side chosen at
 * random each time it is entered. The path-following state asks PathGenerator for waypoints around
 * obstacles and steers toward them with a velocity-matching force, rebuilding the path when it is
 * empty or no longer reaches the player.
 */
using System;
using Vault;
using Vault.Sheet;
using DalbeNo.Graphics;
using Microsoft.Xna.Framework.Graphics;

namespace SandWars
{
    public class LongDistaceAttackTransition : FSMTransition
    {
        public LongDistaceAttackTransition(AiEnemy actor)
            : base(actor)
        {

        }

        public override bool IsTransitionValid(float deltaTime)
        {
            // The actor must be a BossCharacter, or the cast throws.
            return ((BossCharacter)this.Actor).GetBossFlag(BossStates.Long);
        }
    }

    public class BounceObjectAvoidanceState : BaseBounceMovementState
    {
        private PathRedirector redirector;
        private PathRedirector.TurnDirection turnDirection;

        public BounceObjectAvoidanceState(AiEnemy actor) : base(actor)
        {
            this.redirector = new PathRedirector(actor);
        }

        public override void OnEnter()
        {
            // NextDouble is in [0, 1), so adding 0.5 and truncating gives 0 below 0.5 and 1
            // otherwise: 0.3 becomes 0.8, which gives 0 (Left), and 0.6 becomes 1.1, which gives 1
            // (Right).
            int side = (int)(Arena.Random.NextDouble() + 0.5);
            if (side == 0)
            {
                this.turnDirection = PathRedirector.TurnDirection.Left;
                return;
            }
            this.turnDirection = PathRedirector.TurnDirection.Right;
        }

        protected override BaseBounceMovementState.JumpDirectionInfo GetDirection(Entity target)
        {
            BaseBounceMovementState.JumpDirectionInfo direction = new JumpDirectionInfo();

            // Searches for a detour point two body radii away on the chosen side.
            this.redirector.CalculateNewTargetPoint(this.turnDirection, this.Actor.EBody.Radius * 2);

            if (!this.redirector.IsRedirected()) // No point was found
            {
                // When no alternative point has been found we remove this transition and try to jump directly to 
                // the target again. This also means we are on the LRF (Left Right Forward) level of Pruning algorithm

                direction.ValidDirection = false;
            }
            else
            {
                // We know we have an alternative point
                // We now generate a direction based on this point by taking the normalized dir from ourselves to the target
                Vector2 dirvec = new Vector2(this.redirector.TargetPoint.Value.x, this.redirector.TargetPoint.Value.y) - new Vector2(this.Actor.Position().x, this.Actor.Position().y);
                direction.Direction = dirvec.Normalize();
                // Marks the direction usable only when a redirected point exists, so the caller
                // can fall back otherwise.
                direction.ValidDirection = true;
            }

            return direction;

        }
    }

    #region GenerateAndFollowPath
    public class GenerateAndFollowPath : FSMState
    {
        #region Fields
        private int currentPoint;
        private PathGenerator generator;
        #endregion
        #region Constructors
        public GenerateAndFollowPath(AiEnemy actor) : base(actor)
        {
            this.generator = new PathGenerator(actor);
        }
        #endregion
        #region Methods
        public override void OnEnter()
        {
            // Builds the path at once on entry, so the first Update already has waypoints or an
            // empty list.
            Entity target = this.Actor.QueryPlayer();
            this.generator.GeneratePath(target);
            this.currentPoint = 0;
        }

        public override void Update(float deltaTime)
        {
            Entity target = this.Actor.QueryPlayer();
            if (target == null)
            {
                return;
            }

            Vector2 position = new Vector2(target.Position().x, target.Position().y);

            // An empty path comes from a clear line of sight or a failed search, so the path is
            // rebuilt and steering waits a frame.
            if (this.generator.Path.Count == 0)
            {
                this.generator.GeneratePath(target);
                this.currentPoint = 0;
                return;
            }

            // Target have moved 
            if (Arena.Connect.CollisionRay(this.generator.Path[this.generator.Path.Count - 1], position) < 1)
            {
                this.generator.GeneratePath(target);
                this.currentPoint = 0;
                return;
            }

            // Every waypoint is consumed and this frame applies no new force.
            if (this.currentPoint == this.generator.Path.Count)
            {
                return;
            }

            Vector2 actorPosition = new Vector2(this.Actor.Position().x, this.Actor.Position().y);

            Vector2 nextPoint = this.generator.Path[this.currentPoint];

            Vector2 direction = nextPoint - actorPosition;

            float distance = direction.Norm();

            direction = direction.Normalize();

            // Within half a unit the next waypoint becomes current, but this frame still steers
            // toward the one just reached.
            if (distance <= 0.5)
            {
                this.currentPoint++;
            }

            Vector2 desiredVelocity = direction * this.Actor.EBody.MaxSpeed;

            // A seek force: mass times the gap between the desired velocity and the current
            // velocity.
            Vector2 force = AiEnemy.Mass * 
                (desiredVelocity - (new Vector2(this.Actor.Velocity().x, this.Actor.Velocity().y)));

            // Divided by deltaTime * 10: at a frame time of 0.016 the divisor is 0.16, so the
            // force is about 6.25 times the mass-scaled velocity gap.
            this.Actor.Force = 
                new Vector3(force.x, force.y, 0) / (deltaTime * 10);
        }

        #endregion
    }
    #endregion
    #region BossSearchState
    public class BossSearchState : FSMState
    {
        private Vector3 target;
        private bool hasBeenObstructed = false;
        /// <summary>
        /// Countdown before each relocation attempt; it is reset only after a successful placement,
        /// not on entry.
        /// </summary>
        private float waitTimer = 2.2f;
        /// <summary>
        /// Set when a fresh spawn point is needed: on entry and after an obstructed attempt.
        /// </summary>
        private bool calculateNewTarget = true;

        public BossSearchState(AiEnemy actor) : base(actor)
        {
        }

        public override void OnEnter()
        {
            // Lets the first search of this visit ask for the closest spawn point again.
            hasBeenObstructed = false;
            ((BossCharacter)Actor).SetBossFlag(BossStates.TargetSearch, false);
            ((SubmergableEnemy)Actor).Submerged(true);
            this.Actor.ECondition.UnderTheSand = true;
            calculateNewTarget = true;
        }

        /* Checks if the target is not blocked with anything, if it is then we calculate a new
         * target and try again. This is needed because we need to know that nothing of
         * the environemnt "blocks" the target, which happens often. This method find a new
         * one as close as possible to the original target.
         */
        public override void Update(float deltaTime)
        {
            Worm gusano = (Worm)this.Actor;
            waitTimer -= deltaTime;
            if (waitTimer < 0)
            {
                // The target is computed once per attempt; the check below then reuses it on later
                // frames.
                if (calculateNewTarget)
                {
                    calculateNewTarget = false;
                    Entity selectedTarget = this.Actor.QueryPlayer();

                    if (selectedTarget == null) return;

                    // Passing hasBeenObstructed lets the coordinator choose differently after a
                    // blocked spot.
                    target = Arena.EnemyManager.SpawnCoordinator.FindClosestBossSpawning(selectedTarget.Position(), hasBeenObstructed);
                }

                                // The timer stays negative here, so the next Update retries right
                                // away with a new spot.
                                if (!AiHelp.AllowedSpawnBoss(target, gusano.Radius))
                                {
                                    hasBeenObstructed = true;
                                    calculateNewTarget = true;
                                    return;
                                }

                // Moves the worm to the chosen x and y at a depth of -80 on z.
                gusano.Set(new Vector3(target.x, target.y, -80.0f));
                // Restarts the 2.2-second wait and raises TargetSearch, which signals that
                // placement is done.
                waitTimer = 2.2f;
                ((BossCharacter)Actor).SetBossFlag(BossStates.TargetSearch, true);

            }
        }
    }
    #endregion
    #region BossCloseAttack
    public class BossCloseAttack : FSMState
    {
        /// <summary>
        /// Allows one bomb per entry into the state.
        /// </summary>
        private bool canSpawnOneBomb = true;
        /// <summary>
        /// Length of one attack. It is reset only when an attack completes, so a state left early
        /// resumes with the time that remains.
        /// </summary>
        private float waitForOneHit = 2.0f;

        #region Particle effect
        private ParticleSystemPackage ppWormCloseAttack;
        #endregion

        public BossCloseAttack(AiEnemy actor) : base(actor)
        {
        }

        public override void OnEnter()
        {
            ((BossCharacter)Actor).SetBossFlag(BossStates.HasFired, false);
            canSpawnOneBomb = true;
            Worm gusano = (Worm)this.Actor;
            gusano.PlayAnimation("Take 001");

            /* Mandatory */
            gusano.ShapePosition = new Vector2 (gusano.Position().x, gusano.Position().y);
            
            // A new 50-particle sand burst package is built on each entry.
            ppWormCloseAttack = new ParticleSystemPackage
            {
                ParticleData = new ParticleData(50),
                ParticleEmitter = FindEmitter.WormSandEmerge(50, 10.0f, 2.0f),
                ParticleTexture = Arena.Content.Load<Texture2D>(
                                                    @"ParticleTexture\SandParticleSmall")
            };
        }

        public override void Update(float deltaTime)
        {
            Entity target = this.Actor.QueryPlayer();

            // With no target the attack is flagged as fired, so the machine can leave the state.
            if (target == null)
            {
                ((BossCharacter)Actor).SetBossFlag(BossStates.HasFired, true);
                return; /* A target not located*/
            }

            Worm gusano = (Worm)this.Actor;
            // Turns the boss heading toward the target every frame, so the explosion point follows
            // the player.
            gusano.headingBoss = new Vector2(target.Position().x - gusano.Position().x,
                                            target.Position().y - gusano.Position().y).Normalize();

            waitForOneHit -= deltaTime;

            // After 2 seconds the animation is restored and HasFired lets the transition fire.
            if (waitForOneHit < 0)
            {
                waitForOneHit = 2.0f;
                gusano.PlayAnimation("Default");
                ((BossCharacter)Actor).SetBossFlag(BossStates.HasFired, true);
                return;
            }
            /* Positions for the explosions and also for the visual effect on
             * where on the ground explosion will arrive in 1.2 sek.
             * This calculation is based on previouse position of behemoth and
             * where it vill be in 1.2 sek. The visual effect helps the player
             * to see where the explosion will be happning.
             */
            Vector3 explosionPos = new Vector3(gusano.Position().x + gusano.headingBoss.x*26,
                                               gusano.Position().y + gusano.headingBoss.y*26,
                                               0);
            float height;

            // Fires in the first frame where the timer drops below 1.22 and its previous value
            // (timer + deltaTime) was above 1.2. At a delta of 0.016, a step from 1.23 to 1.214
            // passes. The next step, to 1.198, would pass too, which is why canSpawnOneBomb is
            // needed.
            if (canSpawnOneBomb && waitForOneHit < 1.22f && waitForOneHit + deltaTime > 1.2f)
            {
                canSpawnOneBomb = false;
                God.Add(new BossCloseAttackBomb(this.Actor, explosionPos), CollisionType.Static);

                /* Visual effect placement
                 */
                height = Arena.Heightmap[explosionPos.x, explosionPos.y] + 2;
                ppWormCloseAttack.ParticleEmitter.Transform = Microsoft.Xna.Framework.Matrix.CreateTranslation(explosionPos.x,
                                                                explosionPos.y,
                                                                height);
                // Bursts all 50 particles that the package's data holds.
                ppWormCloseAttack.ParticleEmitter.BurstEmit(50);
                Arena.ParticleSystemManager.Play(ppWormCloseAttack,
                                        ParticleSystemID.GravitySystem);
            }
        }
    }
    #endregion
}
