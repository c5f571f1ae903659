/*
 * A stone thrown in an arc toward a target. Restart picks an upward speed so that the stone
 * returns to its start height roughly over the target. Update applies gravity until Commit sees
 * the stone below zero height. The stone then lies active for two seconds while fading out, and
 * removes itself.
 */
using static DalbeNo.Collide;
using Vault;
using Vault.Scene;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;
using DalbeNo.Graphics;
using Microsoft.Xna.Framework.Graphics;
using MissionTester;
using Vault.Render;

namespace SandWars
{
    public class StoneFall : Stone
    {
        private const float force = -4;
        float time;
        private const float StoneStayReset=2.0f; 
        private bool hasTouchedGround;
        private float stoneStayTimer = StoneStayReset;

        
        public StoneFall(Node model, string groupName) : base(model, groupName)
        {

        }
        

        public void RestartStoneFall(Vector3 position, Vector3 target, Vector3 direction, Entity owner, float thrust)
        {
            base.Restart(position, direction, owner, thrust);
            this.hasTouchedGround=false;
            this.stoneStayTimer = StoneStayReset;
            // Flight time in scaled seconds: with a heading of unit length, the horizontal speed
            // thrust covers the distance in this time. Example: distance 40 and thrust 20 give
            // time 2 and upward speed 2·2 = 4. Under gravity −4 the stone peaks after 1 and is
            // back at its start height after 2, 40 units on.
            time = (target - position).Norm() / thrust;
            float height = force * (time / 2);
            velocity = new Vector3(heading.x * thrust, heading.y * thrust, -height);
        }

        public override void Update(float elapsed)
        {
            if (this.hasTouchedGround)
            {
                active = true;

                this.stoneStayTimer -= elapsed;
                // Alpha falls linearly from 1 to 0 over StoneStayReset seconds.
                this.alpha.value = this.stoneStayTimer / StoneStayReset;

                if(this.stoneStayTimer<0)
                {
                    Remove();
                    return;
                }
            }
            else
            {        
                // Simulation runs three times faster than real time, for both gravity and motion.
                velocity.z += force*(elapsed*3);
                position += velocity*(elapsed*3);
            }
        }

        
        public override void Kill()
        {
            Remove();
        }
        

        public override void Commit(float elapsed)
        {
            if (position.z<0)
            {
                hasTouchedGround = true;
                active = true;
            }
            SetPosition();
        }        
    }
}
