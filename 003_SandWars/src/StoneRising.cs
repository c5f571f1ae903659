/*
 * A stone that rises straight up out of the ground. Commit lifts it at 35 units per second until
 * it reaches the heightmap surface at its x and y, and only then makes it active. Separately,
 * Update fades it out over three seconds and removes it when the timer runs out, whether or not it
 * has surfaced.
 */
using System;
using static DalbeNo.Collide;
using Vault;
using Vault.Scene;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;
using DalbeNo.Graphics;
using Microsoft.Xna.Framework.Graphics;
using MissionTester;

namespace SandWars
{
    public class StoneRising : Stone
    {

        private bool shouldIRise = true;

        private const float DisappearReset = 3f;
        private float disappearTimer = DisappearReset;

        public StoneRising(Node model, string groupName) : base(model, groupName)
        {
        }

        public void RestartRisingStone(Vector3 position, Vector3 direction, Entity owner)
        {
            // Thrust is fixed at 1 because the rise uses its own upward speed.
            base.Restart(position, direction, owner, 1);
            this.shouldIRise = true;
            this.disappearTimer = DisappearReset;
        }

        public override EntityType Type()
        {
            return EntityType.Bullet;
        }

        public override void Update(float elapsed)
        {
            this.disappearTimer -= elapsed;
            this.velocity = new Vector3(0, 0, 35);
            this.alpha.value = this.disappearTimer / DisappearReset;

            if (this.disappearTimer < 0)
            {
                Remove();
            }
        }

        public override void Commit(float elapsed)
        {
            if (this.shouldIRise)
            {
                this.position += this.velocity * elapsed;
            SetPosition();
            // The rise stops, and the stone becomes active, once z reaches the terrain height at
            // its current x and y.
            if (this.position.z >= Arena.Heightmap[new Vector2(this.position.x, this.position.y)])
            {
                this.shouldIRise = false;
                active = true;
            }
            }
        }

        private void DestroyStone()
        {
            Remove();
        }

        
        /// <summary>
        /// Kill only plays a hit sound; the stone stays until its timer removes it.
        /// </summary>
        public override void Kill()
        {
            Arena.SoundManager.PlaySound(SoundCue.DustFlyHullHit, true);
        }
        
    }
}
