/*
 * Static helpers that decide where enemies may spawn and where AI actors should head. Spawn checks
 * test a position against rectangular areas and the no-spawn circles held by
 * Arena.EnemyManager.SpawnCoordinator. For regular and boss spawns, Arena.Connect.OkToSpawn has
 * the final say. Overlap with circles is tested through squared distances. Overlap with boxes is
 * tested through center containment, a center-to-center distance and a nearest-corner check.
 * CalcPosition picks a point at a given range from a target, biased along the target's velocity,
 * using the shared Arena.Random.
 */
using MissionTester;
using System;
using Vault;

namespace SandWars
{
    public class AiHelp
    {
        /// <summary>
        /// Picks a value in [0, 32) and multiplies it by Pi, so the angle given to
        /// Matrix4x4.Rotation, with (0,0,1) as the axis, spans 0 up to 32π.
        /// </summary>
        public static Vector3 RandomDirection()
        {
            float angle = (float)Arena.Random.NextDouble() * 32.0f;
            return Vector3.Transform(new Vector3(1, 0, 0), Matrix4x4.Rotation(angle * Vault.Math.Pi, 0, 0, 1));
        }
        
        public static bool AllowedInsideSpawnArea(Vector2 position, float radii)
        {
            // Bounds are strict, so a position lying exactly on an edge of AllowedDustArea is
            // rejected.
            if (position.x < Arena.EnemyManager.SpawnCoordinator.AllowedDustArea.max.x && position.x > Arena.EnemyManager.SpawnCoordinator.AllowedDustArea.min.x && position.y < Arena.EnemyManager.SpawnCoordinator.AllowedDustArea.max.y && position.y > Arena.EnemyManager.SpawnCoordinator.AllowedDustArea.min.y)
            {
                return true;
            }
            return false;
        }

        public static bool CollideWithNoSpawnCircles(Vector3 position, float radii)
        {
            // Returns on the first overlapping circle; an empty Circles list gives false.
            for (int i = 0; i < Arena.EnemyManager.SpawnCoordinator.Circles.Count; i++)
            {
                EnemyData.NoSpawnCircle circle = Arena.EnemyManager.SpawnCoordinator.Circles[i];
                if (Collision(circle, position, radii))
                {
                    return true;
                }
            }
            return false;
        }

        public static bool AllowedSpawnBoss(Vector3 position, float radii)
        {
            // Boss spawns skip the area and circle tests and rely only on Arena.Connect.OkToSpawn,
            // fed the xy part of the position.
            return Arena.Connect.OkToSpawn(new Vector2(position.x, position.y), radii);
        }

        /// <summary>
        /// circleCounter is the index where the circle scan resumes and is advanced once per circle
        /// examined; a colliding circle resets it to 0. collided ends false only when the method
        /// returns on a circle that does not overlap.
        /// </summary>
        public static bool AllowedSpawn(Vector3 position, float radii, ref int circleCounter, out bool collided)
        {
            collided = true;
            if (position.x < Arena.EnemyManager.SpawnCoordinator.AllowedSpawnArea.max.x && position.x > Arena.EnemyManager.SpawnCoordinator.AllowedSpawnArea.min.x
                && position.y < Arena.EnemyManager.SpawnCoordinator.AllowedSpawnArea.max.y && position.y > Arena.EnemyManager.SpawnCoordinator.AllowedSpawnArea.min.y)
            {
                collided = true;
                // Kollar om fienden inte spawnar i spelaren eller vissa ställen

                for (int i = circleCounter; i < Arena.EnemyManager.SpawnCoordinator.Circles.Count; i++)
                {
                    EnemyData.NoSpawnCircle circle = Arena.EnemyManager.SpawnCoordinator.Circles[i];
                    circleCounter++;
                    if (Collision(circle, position, radii))
                    {
                        circleCounter = 0;
                        return false;
                    }
                    else
                    {
                        if (circleCounter <= Arena.EnemyManager.SpawnCoordinator.Circles.Count)
                        {
                            collided = false;
                            return false;
                        }
                    }
                }
                // Reached only when the loop runs no iteration, that is when circleCounter is
                // already at or past Circles.Count, since the first circle examined always
                // returns.
                return Arena.Connect.OkToSpawn(new Vector2(position.x, position.y), radii);
            }
            // Positions outside AllowedSpawnArea, edges included, fail with collided left true.
            return false;
        }

        public static bool CircleCollision(Vector2 p1, float radii1, Vector2 p2, float radii2)
        {
            float P1_x = p1.x;
            float P1_y = p1.y;
            
            float P2_x = p2.x;
            float P2_y = p2.y;
        
            float D_x = P1_x - P2_x;
            float D_y = P1_y - P2_y;

            float minCollisionDistance = radii1 + radii2;

            // Comparing squared values avoids a square root; touching circles do not count, e.g.
            // centers 3 apart with radii 1 and 2 give 9 < 9, false.
            if (D_x*D_x + D_y*D_y < minCollisionDistance*minCollisionDistance)
            {
                return true;
            }
            return false;
        }

        private static bool Collision(EnemyData.NoSpawnCircle circle, Vector3 position, float radii)
        {
            float P1_x = position.x;
            float P1_y = position.y;
            
            float P2_x = circle.Position.x;
            float P2_y = circle.Position.y;
        
            float D_x = P1_x - P2_x;
            float D_y = P1_y - P2_y;

            float minCollisionDistance = radii + circle.Radii;

            // Same strict test as CircleCollision, using only x and y, so the z of position is
            // ignored.
            if (D_x*D_x + D_y*D_y < minCollisionDistance*minCollisionDistance)
            {
                return true;
            }
            return false;
        }

        private static bool Collision(EnemyData.NoSpawnCircle circle, AABB box)
        {
            // A circle whose center lies in the box overlaps regardless of its radius.
            if (box.IsPointInsideBox(new Vector2(circle.Position.x, circle.Position.y)))
            {
                return true;
            }

            float D_x = circle.Position.x - (box.X + box.Width / 2.0f);
            float D_y = circle.Position.y - (box.Y + box.Height / 2.0f);

            float angle = Vault.Math.Atan2(D_y, D_x);
            // Atan2 returns values in (-π, π]; shifting negatives by 2π gives [0, 2π) for
            // GetRadius and FindClosestCorner.
            if (angle < 0)
            {
                angle += 2 * Vault.Math.Pi;
            }

            float distance = Vault.Math.Sqrt(D_x * D_x + D_y * D_y);
            // Subtracts the circle radius and the box's extent in that direction from the center
            // gap; e.g. a gap of 10, radius 3 and extent 7 give 0, which counts as overlap.
            float trueDistance = distance - circle.Radii - box.GetRadius(angle);
            if (trueDistance <= 0)
            {
                return true;
            }
            else
            {
                // If the direction test misses, the box corner nearest that direction is checked
                // against the circle.
                Vector2 cornerPosition = box.FindClosestCorner(angle);
                if (PointInsideCircle(cornerPosition, circle))
                {
                    return true;
                }

            }
            return false;
        }

        private static bool PointInsideCircle(Vector2 point, EnemyData.NoSpawnCircle circle)
        {
            float D_x = point.x - circle.Position.x;
            float D_y = point.y - circle.Position.y;
            float distance = D_x * D_x + D_y * D_y;
            // Uses squared values; a point exactly on the rim counts as inside.
            if (distance > circle.Radii * circle.Radii)
            {
                return false;
            }
            return true;
        }

        public static Vector3 CalcPosition(AiEnemy Actor, float range, Entity target)
        {
            if (target == null)
            {
                return Actor.Position();
            }
            Vector3 RealDirection;
            // Speeds at or below 0.01 count as standing still.
            if (target.Velocity().Norm() > 0.01f)
            {
                RealDirection = target.Velocity().Normalize();
            }
            else
            {
                // For a stationary target each axis is drawn from [-1, 1), and the point is pulled
                // 20 units closer, e.g. range 100 becomes 80.
                RealDirection = new Vector3((float)Arena.Random.NextDouble() * 2f - 1f, (float)Arena.Random.NextDouble() * 2f - 1f, 0);
                range -= 20;
            }
            float randomAngle = (float)Arena.Random.NextDouble() * 2 - 1;
            // randomAngle in [-1, 1), scaled by π/2, turns the direction by up to a quarter turn
            // either way.
            Matrix4x4 randomRot = Matrix4x4.Rotation(randomAngle * Vault.Math.Pi * .5f, 0, 0, 1);

            RealDirection = Vector3.Transform(RealDirection, randomRot).Normalize();
            // z is cleared after normalizing, so a direction with a z part ends with an xy offset
            // shorter than range.
            RealDirection.z = 0;

            return target.Position() + RealDirection * range;
        }

        public static bool CheckForCollision(AABB box)
        {
            // True on the first circle overlapping the box; an empty list gives false.
            for (int i = 0; i < Arena.EnemyManager.SpawnCoordinator.Circles.Count; ++i)
            {
                if (Collision(Arena.EnemyManager.SpawnCoordinator.Circles[i], box))
                {
                    return true;
                }
            }

            return false;
        }
    }
}
