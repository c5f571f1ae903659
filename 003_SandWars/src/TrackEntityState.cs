/*
 * Provides AI movement pieces for enemies. These are a transition that fires when something blocks
 * the straight line to the player, a pursuit state that steers toward where the player will be,
 * and an abstract hopping state whose subclasses only choose the jump direction. Each state writes
 * Actor.Force as the force that would change the current momentum to the wanted one within a
 * single step.
 */
using Microsoft.Xna.Framework.Graphics;
using Vault;
using Vault.Particles;

namespace SandWars
{
    public class PathObstructedTransition : FSMTransition
    {
        private PathRedirector redirector;

        public PathObstructedTransition(AiEnemy actor)
            : base(actor)
        {
            redirector = new PathRedirector(actor);
        }

        /// <summary>
        /// Casts a ray in the ground plane from the actor to the player; a result in [0, 1) counts
        /// as blocked and any other value as clear. The result is also pushed to the actor through
        /// ObstructPath. With no player, it returns false without updating the actor.
        /// </summary>
        public override bool IsTransitionValid(float deltaTime)
        {
            Entity player = Actor.QueryPlayer();
            if (player == null)
            {
                return false;
            }

            Vector2 start = new Vector2(Actor.Position().x, Actor.Position().y);
            Vector2 end = new Vector2(player.Position().x, player.Position().y);

            var collision = Arena.Connect.CollisionRay(start, end);
            bool obstructed = collision >= 0f && collision < 1f;

            Actor.ObstructPath(obstructed);

            return obstructed;
        }
    }

    public class TrackEntityState : FSMState
    {
        Entity target;
        Vector3 toTarget;
        Vector3 targetDir;
        Vector3 targetVelocity;
        Vector3 targetVelocityDir;
        Vector3 trackPosition;
        Vector3 desiredVelocity;
        Vector3 impulse;
        float trackWeight;
        float arrivalEstimate;
        
        public TrackEntityState(AiEnemy actor)
            : base(actor)
        {
        }

        /// <summary>
        /// Leads the target by its velocity times the estimated travel time, scaled by how much the
        /// target moves across the line of sight. Example: with the target 100 units away, MaxSpeed
        /// 50 and target velocity (0, 10, 0) at right angles to the line, trackWeight is 1, arrival
        /// is 2 seconds, and the aim point is 20 units ahead of the target. Motion straight toward
        /// or away gives weight 0 and aims at the target itself.
        /// </summary>
        public override void Update(float deltaTime)
        {
            target = Actor.QueryPlayer();
            if (target != null)
            {
                toTarget = target.Position() - Actor.Position();
                targetDir = toTarget.Normalize();
                targetVelocity = target.Velocity();
                targetVelocityDir = new Vector3(0, 0, 0);
                // A stationary target is not normalised: its direction stays zero, which makes
                // trackWeight 1, but the lead term is zero anyway.
                if (targetVelocity.Norm() > 1e-3f)
                {
                    targetVelocityDir = targetVelocity.Normalize();
                }
                trackWeight = 1f - Math.Abs(targetDir.Dot(targetVelocityDir));
                arrivalEstimate = toTarget.Norm() / Actor.EBody.MaxSpeed;
                trackPosition = target.Position() + targetVelocity * arrivalEstimate * trackWeight;
                desiredVelocity = (trackPosition - Actor.Position()).Normalize() * Actor.EBody.MaxSpeed;
                impulse = AiEnemy.Mass * (desiredVelocity - Actor.Velocity());
                // Dividing the momentum change by deltaTime gives a force that reaches
                // desiredVelocity in one step. With no player, Force is left as it was.
                Actor.Force = impulse / deltaTime;
            }
        }
    }
    /// <summary>
    /// Runs a four-phase hop cycle. Phase 0 takes off with a jump force and dust burst, phase 1
    /// falls under gravity for the computed air time and plays the landing burst, phase 2 cancels
    /// the remaining velocity, and phase 3 waits a random 0 to 0.2 seconds before the next hop.
    /// Subclasses supply the direction, and the actor must be a GrassHopperNormal because the
    /// phases drive its animation.
    /// </summary>
    public abstract class BaseBounceMovementState : FSMState
    {
        protected abstract JumpDirectionInfo GetDirection(Entity target);

        private int mState = 0;
        /// <summary>
        /// Downward acceleration, used both for the in-air force and in the air-time formula.
        /// </summary>
        private float mGravity = 55.0f;
        private float mLandedWaitTime;
        private float mTotalTime;
        private float mCalculatedAirTime;
        private ParticleSystemPackage takeoffBurst;
        private ParticleSystemPackage landBurst;

        public BaseBounceMovementState(AiEnemy actor)
            : base(actor)
        {
            takeoffBurst = new ParticleSystemPackage {
                ParticleData = new ParticleData(45),
                ParticleEmitter = FindEmitter.GrassHopperJump(0, 60.0f),
                ParticleTexture = Arena.Content.Load<Texture2D>("ParticleTexture\\Smoke")
            };

            landBurst = new ParticleSystemPackage
            {
                ParticleData = new ParticleData(45),
                ParticleEmitter = FindEmitter.GrassHopperLand(),
                ParticleTexture = Arena.Content.Load<Texture2D>("ParticleTexture\\Smoke")
            };
        }

        #region _NOISE_FUNCTIONS
        /// <summary>
        /// Force that removes the actor's whole momentum in one step.
        /// </summary>
        private Vector3 ApplyStop(float elapsedTime)
        {
            return -(Actor.Velocity() * AiEnemy.Mass) / elapsedTime;
        }

        private Vector3 Add2DNoise(Vector3 vec, float strength)
        {
            vec.x += (float)Math.Random() * strength;
            vec.y += (float)Math.Random() * strength;
            return vec;
        }

        /// <summary>
        /// Pushes the direction sideways along its horizontal perpendicular by a random amount
        /// centred on zero and scaled by strength, then renormalises it.
        /// </summary>
        private static Vector3 AddDirectionNoise(Vector3 dir, float strength)
        {
            Vector3 left = new Vector3(dir.y, -dir.x, 0.0f);
            dir += left * (float)(Math.Random() - 0.5) * 2f * strength;
            return dir.Normalize();
        }
        #endregion

        protected virtual void UpdateNotice() { }

        private Vector3 ApplyGravity()
        {
            return new Vector3(0, 0, -mGravity);
        }

        /// <summary>
        /// Returns zero and sets the air time to zero when there is no target or the subclass
        /// reports no valid direction, so phase 1 then ends on its first frame.
        /// </summary>
        private Vector3 ApplyJump(float elapsedTime, Entity target)
        {
            if (target == null)
            {
                mCalculatedAirTime = 0;
                return new Vector3(0, 0, 0);
            }

            float jumpSpeed = (2.0f * Actor.EBody.MaxSpeed) / 3.0f;
            float jumpAngle = 0.3f;

            JumpDirectionInfo jumpDirInfo = GetDirection(target);
            if(!jumpDirInfo.ValidDirection)
            {
                mCalculatedAirTime = 0;
                return new Vector3(0, 0, 0);
            }

            Vector3 dirNoisy = AddDirectionNoise(new Vector3(jumpDirInfo.Direction.x, jumpDirInfo.Direction.y, 0.0f), 0.3f);
            Vector3 left = new Vector3(dirNoisy.y, -dirNoisy.x, 0.0f);

            // Rotates the noisy heading about its horizontal left axis by 0.3 radians to give the
            // jump its pitch.
            dirNoisy *= Matrix3x3.Rotation(jumpAngle, left.x, left.y, left.z);
            

            Vector3 jumpVec = dirNoisy * jumpSpeed;

            // Air time is vz / g + |vz| / g, which is 2·vz / g when vz is positive (the time to
            // return to launch height) and zero otherwise. Example: vz of 6 with gravity 55 gives
            // about 0.22 seconds.
            var discriminant = (jumpVec.z * jumpVec.z)/(mGravity*mGravity);

            mCalculatedAirTime = (jumpVec.z/mGravity) + Math.Sqrt(discriminant);

            // Force that turns the current velocity into the jump velocity in one step.
            var minImpulse = AiEnemy.Mass * (jumpVec - Actor.Velocity()) / elapsedTime;

            return minImpulse;
        }

        private Vector3 UpdateInnerState(float elapsedSeconds, Entity target) 
        {
            Vector3 appliedImpulse = new Vector3();

            switch (mState)
            {
                case 0:
                    {
                        // The takeoff burst is emitted at the actor's position on every hop, even
                        // when ApplyJump returns zero.
                        takeoffBurst.ParticleEmitter.Transform = Microsoft.Xna.Framework.Matrix.CreateTranslation((Microsoft.Xna.Framework.Vector3)Actor.Position());
                        takeoffBurst.ParticleEmitter.BurstEmit(45);

                        Arena.ParticleSystemManager.Play(
                            takeoffBurst,
                            ParticleSystemID.GrenadeExplosion_SmokePlanarSpread);

                        {
                            ((GrassHopperNormal)Actor).PlayAnimation("Take 001");

                            appliedImpulse = ApplyJump(elapsedSeconds, target);

                            if (appliedImpulse.NormSquared() > 0)
                            {
                                // Tilts the dust opposite to the jump's horizontal direction and
                                // upward.
                                Vector2 dirXY = new Vector2(appliedImpulse.x, appliedImpulse.y);
                                dirXY = -dirXY.Normalize();
                                Microsoft.Xna.Framework.Vector3 dir = new Microsoft.Xna.Framework.Vector3(dirXY.x, dirXY.y, 1.0f);
                                dir.Normalize();
                                ParticleEmitterModifier emitterModifier = new ParticleEmitterModifier();
                                emitterModifier.Normal = dir;
                                takeoffBurst.ParticleEmitter.Modify(emitterModifier);
                            }
                        }
                        mTotalTime = 0.0f;
                        ++mState;
                    }
                    break;
                case 1:
                    {
                        // Gravity is the only force while airborne, and animation progress is the
                        // fraction of the air time elapsed.
                        mTotalTime += elapsedSeconds;
                        appliedImpulse = ApplyGravity();
                        ((GrassHopperNormal)Actor).UpdateAnimationTime(mTotalTime / mCalculatedAirTime);
                        if (mTotalTime >= mCalculatedAirTime)
                        {
                            landBurst.ParticleEmitter.Transform = Microsoft.Xna.Framework.Matrix.CreateTranslation((Microsoft.Xna.Framework.Vector3)Actor.Position());
                            landBurst.ParticleEmitter.BurstEmit(45);

                            Arena.ParticleSystemManager.Play(
                                landBurst,
                                ParticleSystemID.GrenadeExplosion_SmokePlanarSpread);

                            appliedImpulse = new Vector3(0, 0, 0);
                            mTotalTime = 0.0f;
                            ++mState;
                        }
                    }
                    break;
                case 2:
                    {
                        appliedImpulse = ApplyStop(elapsedSeconds);
                        // The wait is drawn fresh after each landing; mTotalTime was zeroed on
                        // landing, so phase 3 counts up from there.
                        mLandedWaitTime = Vault.Math.Random(0.0f, 0.2f);
                        ++mState;
                    }
                    break;
                case 3:
                    {
                        mTotalTime += elapsedSeconds;
                        if (mTotalTime >= mLandedWaitTime)
                        {
                            mState = 0;
                        }
                    }
                    break;
            }

            // Within 10 units above the heightmap, the vertical part of the force is dropped.
            var groundZ = Arena.Heightmap[Actor.Position().x, Actor.Position().y];
            if (Actor.Position().z < groundZ + 10f)
            {
                appliedImpulse.z = 0;
            }

            return appliedImpulse;
        }

        public override void Update(float deltaTime)
        {
            // Frames longer than 0.1 seconds are skipped entirely, leaving Force and the phase
            // unchanged.
            if (SkipUpdate(deltaTime))
            {
                return;
            }

            Entity target = Actor.QueryPlayer();

            UpdateNotice();

            Actor.Force = UpdateInnerState(deltaTime, target);
        }

        /// <summary>
        /// State changes are allowed only between hops, when the cycle is back in phase 0.
        /// </summary>
        public override bool StateChangeValid()
        {
            return (mState == 0);
        }

        protected static bool SkipUpdate(float elapsed)
        {
            return (elapsed > 0.1f);
        }

        protected struct JumpDirectionInfo
        {
            public Vector2 Direction;
            public bool ValidDirection;
        }

    }
}
