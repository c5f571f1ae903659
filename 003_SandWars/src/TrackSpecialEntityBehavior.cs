/*
 * Pursuit steering. Each Update aims the actor at where the QuerySpecial entity should be when the
 * actor arrives, and sets a force toward full speed in that direction. With no such entity, Force
 * is left as it was.
 */
using System;
using Vault;
using Vault.Scene;

namespace SandWars
{
    public class TrackSpecialEntityState : FSMState
    {
        public TrackSpecialEntityState(AiEnemy actor) : base(actor) { }

        Entity target;
        Vector3 toTarget, targetDir, targetVelocity, targetVelocityDir, trackPosition, desiredVelocity, impulse;
        float trackWeight, arrivalEstimate;

        public override void Update(float deltaTime)
        {
            target = Actor.QuerySpecial();
            if (target != null)
            {
                toTarget = target.Position() - Actor.Position();
                targetDir = toTarget.Normalize();

                targetVelocity = target.Velocity();
                targetVelocityDir = new Vector3(0f,0f,0f);
                if (targetVelocity.Norm() > 0.001f)
                    targetVelocityDir = targetVelocity.Normalize();

                // 0 = fully towards target, 1 = 100% tangential
                trackWeight = 1.0f - Vault.Math.Abs(targetDir.Dot(targetVelocityDir));

                arrivalEstimate = toTarget.Norm() / Actor.EBody.MaxSpeed;
                // Example: a target 20 units away at MaxSpeed 10 gives 2 s. A target moving
                // (3,0,0) across the line of sight gets weight 1, so the aim point is 6 units
                // ahead of it.
                trackPosition = target.Position() + (targetVelocity * arrivalEstimate * trackWeight);
                
                desiredVelocity = (trackPosition - Actor.Position()).Normalize() * Actor.EBody.MaxSpeed;

                impulse = AiEnemy.Mass * (desiredVelocity - Actor.Velocity());
                // Dividing by ten deltaTimes spreads the velocity correction over about ten
                // frames' worth of time instead of one.
                Actor.Force = impulse / (deltaTime * 10f);
            }
        }
    }
}
