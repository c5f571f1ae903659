/*
 * Top-down camera that follows one player or the midpoint of two. Each frame it picks a target
 * above the player or players and steers its position toward that target with a capped, slowing
 * speed, or runs a switch transition after CameraSwitch. It then looks straight down -z. Large
 * frame times are split into steps of 1/60 s by recursion. Finally it zeroes players' screen-ward
 * velocity components near the edges of the view seen from the target, which keeps them on screen.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace SandWars
{
    using Vault;

    public class PlayerCamera : CameraImplementation
    {
        public PlayerCamera()
        {
            // 60° field of view, 16:9 aspect, near plane 50 and far plane 200; single-player
            // targets sit 115 units up and two-player targets 99 to 150 units up.
            Projection = Matrix4x4.Perspective(((float)System.Math.PI / 1.0f) / 3.0f, 16.0f / 9.0f, 50.0f, 200.0f);

            // Starts the camera at its target, so the first frame has no glide. Arena.Players must
            // already exist here.
            UpdateTarget();
            position = target;
        }

        public override void Update(float elapsed)
        {
            // For an elapsed time of 0.04, this runs one full 1/60 step, which recurses once more,
            // and the rest of the frame then uses about 0.0067.
            while (elapsed > PlayerCamera.OneOverSixty)
            {
                elapsed -= PlayerCamera.OneOverSixty;
                Update(PlayerCamera.OneOverSixty);
            }

            UpdateTarget();

            Vector3 delta = target - position;
            Single distance = delta.Norm();

            // During a switch, the steering below is skipped and velocity is left as it was.
            if (needToSwitch)
            {
                position = UpdateSwitch(position, elapsed);
                
            }

            else if (distance > 0.1f)
            {
                // Arrival behavior: speed is distance over 0.75, capped at 500, so a gap of 30
                // moves at 40 units per second. Inside 0.1 units the camera holds still.
                Single speed = Math.Min(distance / PlayerCamera.Deceleration, PlayerCamera.MaxSpeed);
                Vector3 desired = speed * (delta / distance);
                // Gain of 100: at 1/60 s, velocity moves about 1.67 times the gap toward the
                // desired velocity in one step.
                Vector3 steering = (desired - velocity) * 100;

                velocity = velocity + steering * elapsed;
                position = position + velocity * elapsed;
            }

            View = Matrix4x4.LookAt(new Vector3(position.x, position.y, position.z), new Vector3(position.x, position.y, position.z - 1), new Vector3(0, 1, 0)).Inverse();


            // Clipping uses a view centered on the target, not on the current position, so limits
            // follow where the camera is heading.
            Matrix4x4 viewProjection = Matrix4x4.LookAt(new Vector3(target.x, target.y, target.z), new Vector3(target.x, target.y, target.z - 1), new Vector3(0, 1, 0)).Inverse() * Projection;
            ClipPlayerVelocity(viewProjection, elapsed);
        }

        /// <summary>
        /// switchTime grows by ten times elapsed, so at 1/60 s it needs about six or seven calls to
        /// pass 1. Until then the result lies switchTime units from the saved start along the
        /// direction to current. The first call saves travel as the start, and the last call
        /// returns current.
        /// </summary>
        private Vector3 UpdateSwitch(Vector3 current, Single elapsed)
        {
            switchTime += elapsed * 10;

            Vector3 difference = current - travel;

            if (saveFirstStart)
            {
                saveFirstStart = false;
                savedStart = travel;
            }

            if (switchTime > 1)
            {
                needToSwitch = false;
                switchTime = 0;
                return savedStart + difference;
            }
                   
            else
                return savedStart + (difference.Normalize() * switchTime);
        }

        private Vector3 Lerp(Vector3 left, Vector3 right, float interpolator)
        {
            return (left + (interpolator * (right - left)));
        }

        private bool saveFirstStart = true;


        /// <summary>
        /// With both players dead, the last one seen alive stays the target, which is player 0 by
        /// default. Any player count other than 1 or 2 leaves the target unchanged.
        /// </summary>
        private void UpdateTarget()
        {
            if (Arena.Players.PlayerCount == 1)
                target = TargetSinglePlayer(Arena.Players.Player(0));
            else if (Arena.Players.PlayerCount == 2)
            {
                if (Arena.Players.Player(0).IsDead)
                {
                    if (Arena.Players.Player(1).IsDead)
                        target = TargetSinglePlayer(Arena.Players.Player(lastActivePlayer));
                    else
                    {
                        target = TargetSinglePlayer(Arena.Players.Player(1));
                        lastActivePlayer = 1;
                    }
                }
                else if (Arena.Players.Player(1).IsDead)
                {
                    target = TargetSinglePlayer(Arena.Players.Player(0));
                    lastActivePlayer = 0;
                }
                else
                    target = TargetMultiPlayer(Arena.Players.Player(0), Arena.Players.Player(1));
            }
        }

        /// <summary>
        /// Leads by 1.25 s of ground velocity; a velocity of (8, 0) puts the target 10 units ahead,
        /// 115 units up.
        /// </summary>
        private static Vector3 TargetSinglePlayer(Player player)
        {
            Vector3 position = player.Position();
            Vector3 velocity = player.Velocity();
            velocity.z = 0.0f;
            Vector3 target = position + (velocity * LookAheadTime);
            target.z += 115.0f;

            return target;
        }

        /// <summary>
        /// Height above the midpoint is three times half the ground separation, clamped to 33 to
        /// 50. Players 80 apart give 120; closer pairs give at least 99, and farther pairs at most
        /// 150.
        /// </summary>
        private static Vector3 TargetMultiPlayer(Player first, Player second)
        {
            Vector3 firstPosition = first.Position();
            Vector3 secondPosition = second.Position();
            Vector3 direction = (secondPosition - firstPosition) / 2.0f;
            Vector3 target = firstPosition + direction;
            // avoids the lens distortion complications that otherwise may occur.
            Single length = Math.Sqrt(direction.x * direction.x + direction.y * direction.y);
            Single offset = 3.0f * Math.Clamp(length, 33.0f, 50.0f);
            target.z += offset;

            return target;
        }

        /// <summary>
        /// The first loop projects each player's next position and, if it falls outside ±0.8 on an
        /// axis with the sign test met, zeroes that axis in a multiplier shared by all players. The
        /// x test needs velocity and position to have opposite signs, and the y test the same sign.
        /// The second loop applies the multiplier only to players whose velocity passes the same
        /// test, then writes the velocity back.
        /// </summary>
        private static void ClipPlayerVelocity(Matrix4x4 viewProjection, Single elapsed)
        {
            Vector3 Multiplier = new Vector3(1, 1, 1);

            for (int i = 0; i < Arena.Players.PlayerCount; i++)
            {
                Arena.Players.Player(i).Position();

                Vector3 velocity = Arena.Players.Player(i).Velocity();

                Vector3 projectedPos = Project(Arena.Players.Player(i).Position() + (Arena.Players.Player(i).Velocity() * (elapsed)), viewProjection);

                if (projectedPos.x < -0.8f || projectedPos.x > 0.8f)
                {
                    if (velocity.x * projectedPos.x < 0.0f)
                        Multiplier.x = 0.0f;

                }
                if (projectedPos.y < -0.8f || projectedPos.y > 0.8f)
                {
                    if (velocity.y * projectedPos.y > 0.0f)
                        Multiplier.y = 0.0f;

                }
            }

            for (int i = 0; i < Arena.Players.PlayerCount; i++)
            {
                Vector3 screenPosition = Project(Arena.Players.Player(i).Position() + (Arena.Players.Player(i).Velocity() * (elapsed)), viewProjection);


                Vector3 velocity = Arena.Players.Player(i).Velocity();

                if ((velocity.x * screenPosition.x) < 0)
                    velocity.x = velocity.x * Multiplier.x;

                if ((velocity.y * screenPosition.y) > 0)
                    velocity.y = velocity.y * Multiplier.y;
                Arena.Players.Player(i).Velocity(velocity);
            }
        }

        /// <summary>
        /// Treats the point as a row vector with w 1 and divides by w.
        /// </summary>
        private static Vector3 Project(Vector3 position, Matrix4x4 viewProjection)
        {
            Vector4 projected = new Vector4(position.x, position.y, position.z, 1.0f) * viewProjection;

            return new Vector3(projected.x / projected.w, projected.y / projected.w, projected.z / projected.w);
        }

        /// <summary>
        /// Arms a transition from previousPosition that UpdateSwitch plays out over the next
        /// updates.
        /// </summary>
        public override void CameraSwitch(Vector3 previousPosition)
        {
            saveFirstStart = true;
            travel = previousPosition;
            needToSwitch = true;
            switchTime = 0;
        }

        private const float LookAheadTime = 1.25f;
        private const float Deceleration = 0.75f;
        private const float MaxSpeed = 500;
        private const float MaxWidth = 0.8f;
        private const float MaxHeight = 0.8f;
        private const float OneOverSixty = 1.0f / 60.0f;

        private Vector3 position;
        private Vector3 velocity;
        private Vector3 target;

        /// <summary>
        /// Defaults to 0, so player 0 is followed if both players are dead before either was
        /// tracked alone.
        /// </summary>
        private Int32 lastActivePlayer;

        Vector3 travel = new Vector3();
        Vector3 savedStart;

        bool needToSwitch;
        float switchTime;
    }
}
