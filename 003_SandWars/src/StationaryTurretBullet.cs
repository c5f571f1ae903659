/*
 * Models a pooled turret bullet. It is built once with a pool slot index and reused through Reset,
 * which sets position, velocity, destination, owner, radius and damage. Commit moves it in a
 * straight line and removes it once it is close to its destination. Kill and Remove both take it
 * out of the world and return its slot to AmmoStorage, and the Removed flag makes that happen only
 * once.
 */
using System.Collections.Generic;
using static DalbeNo.Collide;
using Vault;

namespace SandWars
{
    public class StationaryTurretBullet : AmmoStorageProjectile
    {
        private const float Radius = 1.5f;

        private Vault.Vector3 heading;
        private Vault.Vector3 destination;

        public void Reset(Vault.Vector3 position, Vault.Vector3 heading, Vault.Vector3 velocity, Vault.Vector3 destination, float mirror, Entity owner)
        {
            AmmoPosition = position;
            this.heading = heading;
            AmmoVelocity = velocity;
            AmmoMirror = mirror;
            AmmoOwner = owner;
            this.destination = destination;

            AmmoShape.position = new Vault.Vector2(position.x, position.y);
            AmmoShape.radius = Radius;
            Damage = 1f;
            AmmoTimeToLive = 1f;
        }

        public StationaryTurretBullet(int listIndex)
            : base(null, null, listIndex, AmmoStorage.ProjectileTypes.Bullet)
        {
            Damage = 1f;
        }

        public override void Kill()
        {
            if (!Removed)
            {
                God.Remove(this);
                Arena.AmmoStorage.ResetBulletIndex(AmmoType, AmmoListIndex);
                Removed = true;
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
            // The shape follows the position from before this frame's Commit. Contact search adds
            // velocity times elapsed, so it sweeps the frame's motion from there.
            AmmoShape.position = new Vault.Vector2(AmmoPosition.x, AmmoPosition.y);
        }

        public override void Commit(float elapsed)
        {
            AmmoPosition += AmmoVelocity * elapsed;
            //We are going to remove the bullet once it is within 4 pixels of the destination
            if ((AmmoPosition - destination).Norm() < 4)
            {
                Remove();
            }
        }
    }
}
