using System;
using System.Linq;
using Vault;
using static DalbeNo.Collide;

namespace SandWars
{
    /// <summary>
    /// Bounce state where the enemy generates a path and follows it one Node at a time.
    /// </summary>
    public class BounceGeneratePathFollow : BaseBounceMovementState
    {
        /// <summary>
        /// The path generator used to build the path.
        /// </summary>
        private PathGenerator generator;

        /// <summary>
        /// The node index the enemy is currently trying to reach.
        /// </summary>
        private int currentPoint;

        /// <summary>
        /// Initializes a new instance of the BounceGeneratePathFollow class.
        /// </summary>
        /// <param name="actor">The enemy this state belongs to.</param>
        public BounceGeneratePathFollow(GrassHopperNormal actor) : base(actor)
        {
            generator = new PathGenerator(actor);
        }

        /// <summary>
        /// Called when this state begins.
        /// </summary>
        public override void OnEnter()
        {
            Entity target = Actor.QueryPlayer();

            generator.GeneratePath(target);

            currentPoint = 0;
        }

        /// <summary>
        /// Advances to the next path node once the enemy is close enough to the current one.
        /// </summary>
        protected override void UpdateNotice()
        {
            // Stop once past the last node so Path is never indexed out of range.
            if (generator.Path.Count == currentPoint || generator.HasPath == false)
            {
                return;
            }

            Vector2 point = generator.Path[currentPoint];
            Vector2 position = new Vector2(Actor.Position().x, Actor.Position().y);
            // The squared distance is compared against the radius itself. A radius of 4 advances
            // once the node is within 2 units.
            if ((point - position).NormSquared() - Actor.EBody.Radius < 0.0f)
            {
                currentPoint++;
            }
        }

        /// <summary>
        /// Determines if and where the enemy should jump based on the target.
        /// </summary>
        /// <param name="targetEntity">The target to jump towards.</param>
        /// <returns>JumpDirectionInfo containing information regarding the jump.</returns>
        protected override JumpDirectionInfo GetDirection(Entity targetEntity)
        {
            JumpDirectionInfo directionInfo = new JumpDirectionInfo();
            if (targetEntity == null)
            {
                directionInfo.ValidDirection = false;
                return directionInfo;
            }

            Vector2 target = new Vector2(targetEntity.Position().x, targetEntity.Position().y);

            // With no path, or one already used up, a new path is built and no jump is made this
            // update.
            if (generator.HasPath == false || currentPoint == generator.Path.Count)
            {
                generator.GeneratePath(targetEntity);
                currentPoint = 0;
                directionInfo.ValidDirection = false;
                return directionInfo;
            }

            // A clear ray from the last node to the target returns at least 1. Anything less means
            // the path's end no longer sees the target, so the path is rebuilt.
            float d = Arena.Connect.CollisionRay(generator.Path[generator.Path.Count - 1], target);
            if (d < 1.0f)
            {
                generator.GeneratePath(targetEntity);
                currentPoint = 0;
                directionInfo.ValidDirection = false;
                return directionInfo;
            }

            Vector2 position = new Vector2(Actor.Position().x, Actor.Position().y);
            Vector2 point = generator.Path[currentPoint];
            Vector2 pd = point - position;
            float pnorm = pd.Norm();

            directionInfo.ValidDirection = true;
            // Within 0.5 units the raw offset is used instead of a unit vector, so the jump lands
            // on the node, and the next node becomes current. This can step past the last node,
            // which the next call catches.
            if (pnorm <= 0.5)
            {
                currentPoint++;
                directionInfo.Direction = pd;
            }
            else
            {
                directionInfo.Direction = pd.Normalize();
            }

            // A zero offset has no direction, so no jump is made.
            if (pnorm == 0.0f)
            {
                directionInfo.ValidDirection = false;
            }

            return directionInfo;
        }
    }
}
