/*
 * Pooled laser projectile: Reset reuses a storage slot, each Commit advances it and hands a beam
 * segment to the shared LaserModel, and Kill or Remove takes it out of collision and returns the
 * slot, guarded by Removed so a slot is released once per Reset.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Vault;
using Microsoft.Xna.Framework.Graphics;

namespace SandWars
{
    public class StorageLaser : AmmoStorageProjectile
    {
        private const float Radius = 1.5f;
        Vector3 origin;
        Vector3 heading;

        public void Reset(Vector3 position, Vector3 heading, Vector3 velocity, float mirror, Entity owner)
        {
            Removed = false;
            origin = position;
            AmmoPosition = position;
            this.heading = heading;
            AmmoVelocity = velocity; ;
            AmmoMirror = mirror;
            AmmoOwner = owner;

            AmmoShape.position = new Vector2(position.x, position.y);
            AmmoShape.radius = Radius;

            Damage = 1;
            // One second of life; Commit removes the laser once it goes negative.
            AmmoTimeToLive = 1f;
        }

        public StorageLaser(LaserModel model, int listIndex)
            : base(model, null, listIndex, AmmoStorage.ProjectileTypes.Laser)
        {
            Damage = 1;
        }

        /// <summary>
        /// Same release as Remove; both do nothing after the first call.
        /// </summary>
        public override void Kill()
        {
            if (!Removed)
            {
                Removed = true;

                // this removes the laser from any collision detection
                God.Remove(this);

                /// resets the laser in the ammo storage
                Arena.AmmoStorage.ResetBulletIndex(AmmoType, AmmoListIndex);
            }
        }

        public override void Remove()
        {
            if (!Removed)
            {
                God.Remove(this);
                Arena.AmmoStorage.ResetBulletIndex(AmmoType, AmmoListIndex);
                Removed = true;
            }
        }

        public override void Update(float elapsed)
        {
            AmmoShape.position = new Vector2(AmmoPosition.x, AmmoPosition.y);
        }

        public override void Commit(float elapsed)
        {
            AmmoPosition += AmmoVelocity * elapsed;
            AmmoTimeToLive -= elapsed;

            if (AmmoTimeToLive < 0)
            {
                Remove();
            }

            // Keeps the drawn beam at most 2 units long: with velocity (10,0,0), after 0.3 s the
            // tip is 3 units out, so origin is pulled to 2 units behind the tip.
            if ((origin - AmmoPosition).Norm() > 2f)
            {

                origin = AmmoPosition - AmmoVelocity.Normalize() * 2f;
            }

            ((LaserModel)MeshModel).Add(origin, AmmoPosition, heading, AmmoMirror);
        }
    }
}
