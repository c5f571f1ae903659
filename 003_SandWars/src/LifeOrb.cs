/*
 * A health pickup of type SmallHealthBoost. Each Commit pulls it toward a close living player,
 * spins it by a small random rotation and counts down its five-second life. When the life runs
 * out, Kill deactivates it, removes it from the level and resets its slot in the Health orb
 * buffer.
 */
using System;
using Vault;
using Vault.Scene;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;

namespace SandWars
{
    public class LifeOrb : PowerUpItem
    {
        public LifeOrb(Vector3 position, int arrayIndex) : base(position, arrayIndex, 2.5f, AllItems.HealthOrb)
        {
            type = PowerUps.SmallHealthBoost;
            timeToLive = 5f;
        }

        public override void Update(float elapsed)
        {
            // Update adds nothing and simply runs the base item update.
            base.Update(elapsed);
        }

        public override void Commit(float elapsed)
        {
            PlayerClose(elapsed);

            group.Local.RotateLocal(Matrix3x3.Rotation(0.05f, (float)Arena.Random.NextDouble(), (float)Arena.Random.NextDouble(), (float)Arena.Random.NextDouble()));
            timeToLive -= elapsed;
            if (timeToLive < 0f)
            {
                Kill();
            }
        }
        
        public override void Kill()
        {
            ActiveItem = false;
            Arena.AssetManager.RemoveItemLevel(this);
            // arrayIndex must be the Health slot this orb was taken from, because that is the slot
            // reset here.
            Arena.AssetManager.Buffert.ResetOrb(AssetManager.BuffertItems.Orbs.Health, arrayIndex);
        }
    }
}
