/*
 * Wandering steering for an enemy: each frame it projects a point 10 heading-lengths ahead, adds a
 * random jitter of length 5, and seeks that point at MaxSpeed while it is allowed inside the spawn
 * area, otherwise it seeks the world origin. The result goes to EBody.SteeringForce multiplied by
 * deltaTime, not to Force.
 */
using System;
using Vault;

namespace SandWars
{
    public class WanderState : FSMState
    {
        private Vector3 mWanderTarget;
        /// <summary>
        /// Each jitter component is a random int in [-25, 24]; only its direction matters after
        /// normalising.
        /// </summary>
        private int mWanderJitter = 25;
        private int mWanderRadius = 10;
        private int mWanderDistance = 10;
        
        public WanderState(AiEnemy actor) : base(actor)
        {
            // Random heading with each component in [-1, 1); it is not normalised, so the
            // look-ahead distance varies with its length.
            Actor.EBody.Heading = new Vector3((float)(Arena.Random.NextDouble() * 2 - 1), (float)(Arena.Random.NextDouble() * 2 - 1), 0);
        }

        public override void OnEnter()
        {
            // Each wander starts from rest.
            Actor.Velocity(new Vector3(0, 0, 0));
        }

        public override void Update(float deltaTime)
        {
            mWanderTarget = new Vector3(0, 0, 0);

            // Above 0.01 the velocity sets the heading; near rest a new random heading is drawn
            // every frame.
            if (Actor.Velocity().Norm() > 0.01f)
            {
                Actor.EBody.Heading = Actor.Velocity().Normalize();
            }
            else
            {
                Actor.EBody.Heading = new Vector3((float)(Arena.Random.NextDouble() * 2 - 1), (float)(Arena.Random.NextDouble() * 2 - 1), 0);
            }    

            mWanderTarget += new Vector3((float)(Arena.Random.Next(-mWanderJitter, mWanderJitter)),
            (float)Arena.Random.Next(-mWanderJitter, mWanderJitter), 0);

            mWanderTarget = mWanderTarget.Normalize();
            // mWanderRadius / 2 is integer division, giving a jitter offset 5 units long.
            mWanderTarget *= (float)(mWanderRadius / 2);

            // Look-ahead point: with heading (1,0) and the actor at (3,4) it is (13,4); map then
            // adds the jitter.
            Vector2 target = new Vector2(Actor.EBody.Heading.x * mWanderDistance + Actor.Position().x,
                Actor.EBody.Heading.y * mWanderDistance + Actor.Position().y);
            Vector2 map = new Vector2(target.x + mWanderTarget.x, target.y + mWanderTarget.y);

            Vector3 steeringForce = new Vector3(0, 0, 0);
            Vector3 steeringDirection = new Vector3(0, 0, 0);
            
            
            // Only targets that AllowedInsideSpawnArea accepts for the actor's radius are sought.
            if( AiHelp.AllowedInsideSpawnArea(map, Actor.Radius))
            {
                steeringDirection = new Vector3(map.x - Actor.Position().x, map.y - Actor.Position().y, 0f);
                float lengthSeek = steeringDirection.Norm();

                if (lengthSeek > 0.001f)
                {
                    steeringDirection /= lengthSeek;
                    Vector3 targetSeek = Actor.Position() + steeringDirection;
                    Vector3 desiredVelocity = (targetSeek - Actor.Position()).Normalize() * Actor.EBody.MaxSpeed;
                    steeringForce = (AiEnemy.Mass * (desiredVelocity - Actor.Velocity()));
                }
                else
                {
                    // Target on top of the actor: the near-zero direction is used as the force as
                    // it is.
                    steeringForce = steeringDirection;
                }


                Actor.EBody.SteeringForce = steeringForce * deltaTime;
            }
            else
            {
                // Outside the area the actor is steered back toward the origin, or given no force
                // when already there.
                Vector3 diff = (Actor.Position() - new Vector3(0, 0, 0));

                float lengthSeek = diff.Norm();

                if (lengthSeek > 0.001f)
                {
                    steeringDirection = (new Vector3(0, 0, 0) - Actor.Position()).Normalize() * 4f;
                    Vector3 targetSeek = Actor.Position() + steeringDirection;
                    Vector3 desiredVelocity = (targetSeek - Actor.Position()).Normalize() * Actor.EBody.MaxSpeed;
                    steeringForce = (AiEnemy.Mass * (desiredVelocity - Actor.Velocity()));
                    Actor.EBody.SteeringForce = steeringForce * deltaTime;
                }
                else Actor.EBody.SteeringForce = new Vector3(0, 0, 0);
            }
        }
    }
}
