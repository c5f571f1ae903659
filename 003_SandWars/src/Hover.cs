/*
 * Turns steering input into force and orientation for a hovering body. Steer calls add up during a
 * frame. Update reads that total and clears it, so those calls must come before Update to count.
 * Update adds thrust along the steer direction minus velocity drag to body.force, turns yaw to
 * follow the velocity and banks roll toward the steer direction. Commit then moves the position by
 * velocity times elapsed.
 */
using Vault;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace SandWars
{
    public class Hover : Veichle
    {
        const float MaxVelocity = 60;
        const float MaxYawRate = 2 * 3.1415926f;
        const float MaxRollRate = 3.1415926f;
        const float MaxRoll = 3.1415926f / 16; //Rad
        const float ThrustForce = 652; //N
        const float BrakeResistance = 0 * 64; //Kg / s
        const float TurnAcceleration = 2 * 64; // m / s^2
        const float MaxTurbulenceSpeed = 100;
        const float BulletSpeed = 60 * 4; // m/s
        const float DragForce = 10;//Air Resistance Kg / s

        Vector2 steer;
        float brake;
        float thrust;
        float turn;

        public void Turn(float value) 
        {
            turn += value;
        }

        public void Thrust(float value)
        {
            thrust += value;
        }

        public void Brake(float value)
        {
            brake += value;
        }

        public void Steer(Vector2 direction)
        {
            steer += direction;
        }

        public Body Update(Body body, float elapsed)
        {
            //Steer;
            float norm = steer.Norm();
            // Only vectors longer than 0.1 are normalised, so a small input such as (0.05, 0) is
            // used as it is and gives proportionally weak thrust.
            if (norm > 0.1f)
                steer = steer.Normalize();

            Vector3 accelerationDirection = new Vector3(-steer.x, steer.y, 0);

            // Drag grows with speed: with steer (0, 1) and velocity (0, 65.2), thrust 652 and drag
            // 10 × 65.2 cancel, so no force is added.
            body.force = body.force + (ThrustForce * accelerationDirection - DragForce*body.velocity);

            // Near standstill the previous yaw is kept; otherwise the forward vector built below
            // points along the velocity.
            if(body.velocity.Norm() > 0.1f)
                body.yaw = Math.Atan2(-body.velocity.x, body.velocity.y);

            Vector2 dir = new Vector2(-steer.x, steer.y);
            float dnorm = dir.Norm();
            if (dnorm > 0.1f)
            {
                dir /= dnorm;
                Vector2 forward = new Vector2(-Math.Sin(body.yaw), Math.Cos(body.yaw));
                // Clamp keeps rounding error in the dot product inside the domain of Acos.
                double angle = Math.Acos(Math.Clamp(forward.Dot(dir), -1.0f, 1.0f));
                // Acos only gives 0..π, so the sign of the 2D cross product picks the side; a dir
                // at right angles to forward gives π/2 and a roll of π/8.
                angle = forward.x * dir.y - forward.y * dir.x < 0 ? -angle : angle;
                body.roll = (float)angle / 4;
            }
            else
                body.roll = 0;

            // Steer input is used up here, so every frame must supply it again.
            steer = new Vector2(0, 0);
            return body;
        }

        /// <summary>
        /// Explicit Euler step that changes only the position, not the velocity.
        /// </summary>
        public Body Commit(Body body, float elapsed)
        {
            //Integrate
            body.position = body.position + body.velocity * elapsed;

            return body;
        }
    }

}
