using System;
using System.Linq;
using Vault;

namespace SandWars
{
    /// <summary>
    /// Behavior for jumping away from a target
    /// </summary>
    public class BounceEvadeState : BaseBounceMovementState 
    {
        /// <summary>
        /// Creates a new BounceEvadeState state.
        /// </summary>
        /// <param name="actor">The behavor actor</param>
        public BounceEvadeState(AiEnemy actor)
            : base(actor)
        {
        }

        /// <summary>
        /// Gets the jump direction
        /// </summary>
        /// <param name="target">The target to evade</param>
        /// <returns>The movement infromation</returns>
        protected override JumpDirectionInfo GetDirection(Entity target)
        {
            JumpDirectionInfo info = new JumpDirectionInfo();
            // Only x and y are used, so the jump direction is planar.
            Vector2 actorPos = new Vector2(Actor.Position().x, Actor.Position().y);
            Vector2 targetPos = new Vector2(target.Position().x, target.Position().y);
            // Points from the target toward the actor, so jumping along it moves away.
            info.Direction = actorPos - targetPos;

            // Below a squared length of 0.001 (about 0.03 units apart) the actors overlap, so no
            // away direction exists and normalizing would divide by near zero.
            if (info.Direction.NormSquared() < 0.001f)
            {
                info.ValidDirection = false;
            }
            else
            {
                info.ValidDirection = true;
                info.Direction = info.Direction.Normalize();
            }

            return info;
        }
    }
}
