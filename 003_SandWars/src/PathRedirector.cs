using System;
using System.Linq;
using Vault;
using Microsoft.Xna.Framework.Graphics;
using static DalbeNo.Collide;
using Vault.Sheet;


namespace SandWars
{
    /// <summary>
    /// Gives an AiEnemy a temporary destination beside an obstacle between it and the player. A
    /// null targetPoint means no detour is active.
    /// </summary>
    public class PathRedirector
    {        
        Entity target;
        Vault.Vector3? targetPoint;
        AiEnemy actor;

        public enum TurnDirection { Left, Right };

        /// <summary>
        /// Provides an object with the ability to redirect its desired 
        /// movement to aviod objects in its path.
        /// </summary>
        /// <param name="actor">The enemy demanding the service</param>
        public PathRedirector(AiEnemy actor)
        {
            this.actor = actor;
            this.targetPoint = null;
        }

        /// <summary>
        /// Has the enemy been redirected away from its target?
        /// </summary>
        /// <returns>Is the enemy heading elsewhere?</returns>
        public bool IsRedirected()
        {
            return targetPoint.HasValue;
        }

        /// <summary>
        /// What destination the enemy is currently going towards
        /// </summary>
        public Vector3? TargetPoint
        {
            get { return targetPoint; }
        }

        /// <summary>
        /// Casts a single ray from the actor's ground position to the given point and returns
        /// CollisionRay's result unchanged.
        /// </summary>
        public float PathToTargetIntersectionTest2(Vector2 target, out Segment collidingSegment, out int segmentIndex)
        {
            Vector2 position = new Vector2(actor.Position().x, actor.Position().y);
            return Arena.Connect.CollisionRay(position, target, out collidingSegment, out segmentIndex);
        }

        /// <summary>
        /// Will the boids straight line path to its target go through a polygon
        /// </summary>
        /// <param name="target">the entity the boid is heading for</param>
        /// <param name="collidingSegment">the segment that blocks the path</param>
        /// <param name="segmentIndex">the index of the blocking segment</param>
        /// <returns>0-1 a normalized length of the path, <0 if no collsion</returns>
        public float PathToTargetIntersection(Entity target, out Segment collidingSegment, out int segmentIndex)
        {
            // A null target returns 1, which CalculateNewTargetPoint reads as no obstacle (pt >=
            // 1).
            if (target == null)
            {
                collidingSegment = new Segment();
                segmentIndex = 0;
                return 1;
            }
            //fetch positions
            Vector2 position = new Vector2(actor.Position().x, actor.Position().y);
            Vector2 targetPos = new Vector2(target.Position().x, target.Position().y);

            //direction from boid to target
            Vector2 forward = (targetPos - position).Normalize();
            // Forward is unit length, so its perpendicular is too. The two ray origins sit one
            // unit either side of the actor.
            Vector2 steer = forward.Perpendicular();
            Vector2 outside = position + steer;
            Vector2 inside = position - steer;

            // The goals are offset by the target's circle radius, so the two rays bracket the
            // target. This cast requires the target's Shape() to be a Circle.
            Vector2 outsideGoal = targetPos + steer * ((DalbeNo.Collide.Circle)target.Shape()).radius;
            Vector2 insideGoal = targetPos - steer * ((DalbeNo.Collide.Circle)target.Shape()).radius;

            //do line checks
            Segment lineRayPredicted;
            int segmentIndexPredicted;
            Arena.Connect.CollisionRay(position, targetPos, out lineRayPredicted, out segmentIndexPredicted);

            Segment lineRayOutside;
            Segment lineRayInside;
            int segIndexOut;
            int segIndexIn;
            float outside1 = Arena.Connect.CollisionRay(outside, outsideGoal, out lineRayOutside, out segIndexOut);
            float inside1 = Arena.Connect.CollisionRay(inside, insideGoal, out lineRayInside, out segIndexIn);
            // The smaller fraction is the hit nearer the actor and wins. A tie goes to the inside
            // ray.
            if(outside1 < inside1)
            {
                collidingSegment = lineRayOutside;
                segmentIndex = segIndexOut;
                return outside1;
            }

            collidingSegment = lineRayInside;
            segmentIndex = segIndexIn;
            return inside1;
        }

        /// <summary>
        /// Changes the redirection target.
        /// </summary>
        /// <param name="turnDir">Which way the enemy is turning.</param>
        public void CalculateNewTargetPoint(TurnDirection turnDir, float collisionCheckRadius)
        {
            //get the target
            target = actor.QueryPlayer();

            if(target == null)
            {
                targetPoint = null;
                return;
            }

            Segment segment;
            int segmentIndex; ;
            float pt = PathToTargetIntersection(target, out segment, out segmentIndex);
                        
            // A fraction below 0 or at least 1 means nothing blocks the path before the target, so
            // any detour is dropped.
            if ( pt < 0 || pt>= 1)
            {
                targetPoint = null;
                return;
            }

            
            
            Vector2 position = new Vector2(actor.Position().x, actor.Position().y);
            Vector2 targetPos = new Vector2(target.Position().x, target.Position().y);
            Vector2 direction = (targetPos - position).Normalize();
            // Point at fraction pt along the straight path. For example, position (0,0), target
            // (10,0) and pt 0.4 give (4,0). pt comes from an offset ray, so this only approximates
            // the hit.
            Vector2 collision = (position + (targetPos - position) * pt);
            Vector2 axis = direction.Perpendicular();
            // Left steps along -axis and Right along +axis. The step is the segment length times
            // the body radius: a length of 2 and a radius of 3 give 6 units. z is always 0.
            if (turnDir == TurnDirection.Left)
            {
                Vector2 incorrect = collision 
                    - axis 
                    * (segment.end - segment.start).Norm()
                    * actor.EBody.Radius;
                targetPoint = new Vector3(incorrect.x, incorrect.y, 0);
            }
            else
            {
                Vector2 incorrect = collision
                    + axis
                    * (segment.end - segment.start).Norm()
                    * actor.EBody.Radius;
                targetPoint = new Vector3(incorrect.x, incorrect.y, 0);
            }


        }


    }
}
