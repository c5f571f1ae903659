/*
 * Seeks the player: Mass times the gap between a MaxSpeed velocity aimed at the player and the
 * current velocity, divided by deltaTime, becomes Actor.Force; with no player Force is left
 * unchanged.
 */
using Vault;
using System;

namespace SandWars
{
    public class ApproachEntityState : FSMState
    {
        public ApproachEntityState(AiEnemy actor)
            : base(actor)
        {
        }

        public override void Update(float deltaTime)
        {
            Entity e = Actor.QueryPlayer();
            if (e != null)
            {
                Vector3 diff = e.Position() - Actor.Position();
                Vector3 targetSeek = diff.Normalize();
                Vector3 steeringForce = AiEnemy.Mass * (targetSeek * Actor.EBody.MaxSpeed - Actor.Velocity());

                Actor.Force = steeringForce / deltaTime;
            }
        }
    }
}
