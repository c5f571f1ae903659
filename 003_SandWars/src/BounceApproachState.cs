using System;
using Vault;

namespace SandWars
{
    /// <summary>
    /// Bounce state where the enemy jumps towards the target
    /// </summary>
    public class BounceApproachState : BaseBounceMovementState
    {
        /// <summary>
        /// Initializes a new instance of the BounceApproachState class.
        /// </summary>
        /// <param name="actor">The enemy this state belongs to.</param>
        public BounceApproachState(AiEnemy actor) : base(actor)
        {            
        }

        /// <summary>
        /// Determines if and where the enemy should jump based on the target.
        /// </summary>
        /// <param name="target">The target to jump towards.</param>
        /// <returns>JumpDirectionInfo containing information regarding the jump.</returns>
        protected override JumpDirectionInfo GetDirection(Entity target)
        {
            JumpDirectionInfo directionInfo = new JumpDirectionInfo();
            // Only x and y are compared, so a height difference never tilts the jump direction.
            Vector2 p = new Vector2(target.Position().x, target.Position().y);
            Vector2 d = new Vector2(Actor.Position().x, Actor.Position().y);
            directionInfo.Direction = p - d;

            // A squared length under 0.001 means the two are under about 0.032 units apart;
            // normalizing that would divide by almost zero, so the jump is flagged invalid and
            // Direction is left unnormalized.
            if (directionInfo.Direction.NormSquared() < 0.001f)
            {
                directionInfo.ValidDirection = false;
            }
            else
            {
                directionInfo.ValidDirection = true;
                directionInfo.Direction = directionInfo.Direction.Normalize();
            }

            return directionInfo;
        }
    }
}
