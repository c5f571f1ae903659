/*
 * Defines a minimal state base class for an enemy and a jump-attack state that loops through six
 * steps. The steps are: stop, wait briefly, launch toward a predicted intercept point, fly under
 * gravity for the predicted time, stop again and rest for 0.2 s. Each frame, Update returns the
 * step's force into Actor.Force, and the state may only be left at step 0 or step 5.
 */
using System;

using Vault;
using static DalbeNo.Collide;

using Vec3 = Vault.Vector3;

namespace SandWars
{
    /// <summary>
    /// Base class for the states of an FSM
    /// </summary>
    public abstract class FSMState
    {
        /// <summary>
        /// Every state is bound to one enemy for its lifetime.
        /// </summary>
        public FSMState( AiEnemy actor )
        {
            Actor = actor;
        }
        public AiEnemy Actor { get; private set; }


        // check to see if you can transistion to some other state.
        public virtual bool StateChangeValid()
        {
            // By default a state can be left at any time.
            return true;
        }
        public virtual void OnEnter() { }

        public virtual void OnExit() { }

        public virtual void Update( float deltaTime ) { }
    }

    public class JumpAttackState : FSMState
    {
        /// <summary>
        /// Holds the result of an intercept prediction; direction and time are meaningful only when
        /// valid is true.
        /// </summary>
        private struct IntersectionData
        {
            public float time;
            public Vector3 direction;
            public bool valid;
        };

        public JumpAttackState( AiEnemy actor )
            : base( actor )
        {
            // The cycle starts at the stop step.
            mState = 0;
            mPredictionTime = 1.0f;
        }

        private Vector3 ApplyStop( float frametime )
        {
            // Cancels the current velocity within one frame. For example, with mass 1 and velocity
            // (10, 0, 0) over 0.02 s, the force is (-500, 0, 0).
            return -( AiEnemy.Mass * Actor.Velocity() ) / frametime;
        }

        /// <summary>
        /// Finds the earliest time at which the actor, moving at MaxSpeed, can reach the player
        /// moving at constant velocity, using x and y only.
        /// </summary>
        private IntersectionData CalculateIntersection( Entity target )
        {
            IntersectionData data = new IntersectionData();

            if ( target == null )
            {
                data.valid = false;
                return data;
            }

            Vec3 playerVelocity = target.Velocity();
            Vec3 playerPosition = target.Position();
            Vec3 myPosition = Actor.Position();
            float speed = Actor.EBody.MaxSpeed;

            // solve |playerPosition + playerVelocity * s - myPosition| = speed * s
            float a = speed * speed - playerVelocity.x * playerVelocity.x - playerVelocity.y * playerVelocity.y;
            // Dividing by a reduces the equation to s² + b·s + d = 0, with b = 2(M−P)·V/a and d =
            // −|P−M|²/a.
            float b = 2.0f * ( myPosition.x * playerVelocity.x + myPosition.y * playerVelocity.y
                             - playerPosition.x * playerVelocity.x - playerPosition.y * playerVelocity.y ) / a;
            float d = ( 2.0f * playerPosition.x * myPosition.x + 2.0f * playerPosition.y * myPosition.y
                      - playerPosition.x * playerPosition.x - playerPosition.y * playerPosition.y
                      - myPosition.x * myPosition.x - myPosition.y * myPosition.y ) / a;
            // A negative discriminant means the player outruns the actor and there is no
            // intercept.
            float discriminant = b * b / 4 - d;
            if ( discriminant < 0 )
            {
                data.valid = false;
                return data;
            }

            // Takes the larger root. For example, with a stationary player 30 units away and speed
            // 60, a = 3600, b = 0, d = −0.25 and s1 = 0.5.
            float s1 = -b / 2 + Vault.Math.Sqrt( discriminant );
            // Only intercepts within one second are accepted.
            if ( s1 < 0 || s1 > 1 )
            {
                data.valid = false;
                return data;
            }

            float frogToGsX = playerVelocity.x * s1 + playerPosition.x - myPosition.x;
            float frogToGsY = playerVelocity.y * s1 + playerPosition.y - myPosition.y;
            data.direction = new Vector3( frogToGsX, frogToGsY, 0f ).Normalize();
            // Adds 0.1 s of slack to the flight time, so the example above gives 0.6 s.
            data.time = s1 + 0.1f;
            data.valid = true;
            return data;
        }

        /// <summary>
        /// Returns the one-frame force that sets the launch velocity, and stores the flight time in
        /// mPredictionTime for the airborne step.
        /// </summary>
        private Vector3 ApplyForce( float frametime , Entity target)
        {
            //Use input Direction
            IntersectionData data = CalculateIntersection( target );
            if ( !data.valid )
            {
                // With no intercept, the flight time is 0, so the airborne step ends on its first
                // frame.
                mPredictionTime = 0.0f;
                return new Vector3();
            }

            mPredictionTime = data.time;
            // ----------------------------------
            // x-axis:   speed * t = playerVelocity.x * t + entity.position.x
            // y-axis:   speed * t = playerVelocity.y * t + entity.position.y
            //
            // z-axis:
            //      s = 1/2   * a * t^2
            //      s = jumpht * 2
            //  gravity = - (2 * jumpht) / (t*t)

            Vector3 direction = data.direction  *  Actor.EBody.MaxSpeed;
            
            
            //limit speed
            float speed = direction.Norm();
            // Raises horizontal speed to at least 80 and never lowers it.
            float limit = 80.0f;
            if ( speed < limit )
            {
                direction *= limit / speed;
            }
            // The expression reduces to g·t/2, the upward speed that brings the actor back to its
            // start height after t under constant gravity g. For g = 55 and t = 0.6, z = 16.5.
            direction.z = ( mGravity * mPredictionTime * mPredictionTime ) / ( 2 * mPredictionTime );
            
            // The force changes velocity from its current value to the launch value in one frame.
            return (AiEnemy.Mass * ( direction - Actor.Velocity() )) / frametime;
         }

        private Vector3 ApplyGravity()
        {
            // A constant downward force of mGravity, applied every frame while airborne.
            return new Vector3( 0, 0, -mGravity );
        }

        private Vector3 UpdateInnerState( float elapsedSeconds, Entity target )
        {
            Vector3 force = new Vector3();

            switch ( mState )
            {
                // Step 0 starts the jump animation and brakes.
                case 0:
                    ( (GrassHopperNormal)Actor ).PlayAnimation( @"Take 001" );
                    force = ApplyStop( elapsedSeconds );
                    mTotalTime = 0;
                    mState++; break;
                // Step 1 waits at least 0.01 s before launching.
                case 1:
                        mTotalTime += elapsedSeconds;
                        if (mTotalTime >= 0.01f)
                        {
                            mTotalTime = 0;
                            mState++;
                        }
                    break;
                case 2:
                    force = ApplyForce(elapsedSeconds, target); mState++; break;
                // Step 3 passes the animation a flight progress of mTotalTime / mPredictionTime
                // and ends once the predicted flight time has passed.
                case 3:
                    mTotalTime += elapsedSeconds;
                    force = ApplyGravity();
                    ( (GrassHopperNormal)Actor ).UpdateAnimationTime( mTotalTime / mPredictionTime );
                    if ( mTotalTime >= mPredictionTime )
                    {
                        force = new Vector3();
                        mState++;
                        mTotalTime = 0;
                    }
                    break;
                // Step 4 brakes on landing, and step 5 rests 0.2 s before the cycle starts again
                // at step 0.
                case 4:
                    force = ApplyStop( elapsedSeconds ); mState++; break;
                case 5:
                    mTotalTime += elapsedSeconds;
                    if ( mTotalTime >= 0.2f )
                    {
                        mTotalTime = 0;
                        mState = 0;
                    }
                    break;
            }

            return force;
        }

        /// <summary>
        /// The actor can switch state only while standing: at the start of the cycle or while
        /// resting after landing.
        /// </summary>
        public override bool StateChangeValid() { return mState == 0 || mState == 5; }

        public override void Update( float elapsedSeconds )
        {
            // A frame longer than 0.1 s neither advances the steps nor changes Actor.Force, which
            // keeps its previous value.
            if ( elapsedSeconds > 0.1f ) // avoid super long Updates
                return;
            Entity target = Actor.QueryPlayer();
            Actor.Force = UpdateInnerState( elapsedSeconds, target );
        }

       private float mPredictionTime;
        private float mTotalTime;
        private uint mState;
        /// <summary>
        /// Shared by the launch formula and ApplyGravity; changing it changes both jump height and
        /// flight arc together.
        /// </summary>
        private float mGravity = 55.0f;
    }
}
