using System;
using System.Collections.Generic;
using System.Linq;

using DalbeNo;
using static DalbeNo.Collide;

using Vault;

using Vec2 = Vault.Vector2;
using Vec3 = Vault.Vector3;

namespace SandWars
{
    /// <summary>
    /// A Projectile.
    /// </summary>
    public abstract class Projectile : Entity
    {
        /// <summary>
        /// Gets the owner of the projectile.
        /// This could be a car a shooting person.
        /// </summary>
        public abstract Entity Owner { get; }

        // Image to be drawn on the render scene.
        public abstract Vault.Scene.Node Model { get; }

        public float Damage { get; set; }

        // Constructor
        protected Projectile()
        {

        }

        /// <summary>
        /// Kill this Projectile.
        /// </summary>
        public abstract void Kill();

        /// <summary>
        /// Just get rid of this shot.
        /// Don't like it? Don't remove it.
        /// </summary>
        public abstract void Remove();
    }

    /// <summary>
    /// A bullet that is handled by the AmmoStorage
    /// of the game
    /// </summary>
    public class AmmoStorageProjectile : Projectile
    {
        /// <summary>
        /// A pooled bullet. AmmoListIndex is its slot in AmmoStorage, and Removed being true means
        /// the slot is free.
        /// </summary>
        public int AmmoListIndex;
        public Vault.Scene.Model MeshModel;
        public float AmmoMirror;
        public Circle AmmoShape;
        public Entity AmmoOwner;
        public AmmoStorage.ProjectileTypes AmmoType;
        public bool Removed;

        public Vault.Vector3 AmmoPosition;
        public Vault.Vector3 AmmoVelocity;

        public float AmmoTimeToLive = 1.0f;

        public override EntityType Type()
        {
            return EntityType.Bullet;
        }

        public override Shape Shape()
        {
            return AmmoShape;
        }

        public override bool Active()
        {
            // Active only while time to live is above zero. Each use starts at 1 second.
            return AmmoTimeToLive > 0;
        }

        public override Vec3 Position()
        {
            return AmmoPosition;
        }

        public override void Position(Vec3 position)
        {
            AmmoPosition = position;
        }

        public override Vec3 Velocity()
        {
            return AmmoVelocity;
        }

        public override Entity Owner
        {
            get { return AmmoOwner; }
        }

        public override Vault.Scene.Node Model
        {
            get { return null; }
        }

        public override void Kill()
        {
        }

        public override void Remove()
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="model">Image of the projectile</param>
        /// <param name="owner">Owner of this projectile</param>
        public AmmoStorageProjectile(Vault.Scene.Model model, Entity owner, int listIndex, AmmoStorage.ProjectileTypes type)
        {
            AmmoListIndex = listIndex;
            MeshModel = model;
            AmmoOwner = owner;
            AmmoPosition = new Vault.Vector3();
            AmmoVelocity = new Vault.Vector3();
            AmmoType = type;
            // A zero-radius circle until Reset gives it a size, so an untaken bullet has no
            // extent.
            AmmoShape = new Circle(0.0f, new Vec2());	

            // This bullet has not been taken yet.
            Removed = true;

            // Default amount of damage per bullet
            Damage = 1.0f;
        }

        #region RequiredVirtuals
        public override void Update(float elapsed)
        {
        }
        public override void Commit(float elapsed)
        {
        }
        #endregion
    }

    /// <summary>
    /// A projectile that is designed to be used by an AmmmoBox
    /// </summary>
    public class StorageBullet : AmmoStorageProjectile
    {
        const float Radius = 1.5f;

        /// <summary>
        /// Takes a bullet from the exposed list and reintroduces any changed
        /// variables as defined in the paramters.
        /// </summary>
        /// <param name="position">New position</param>
        /// <param name="velocity">New Velocity</param>
        /// <param name="owner">New Owner</param>
        public void Reset(Vault.Vector3 position, Vault.Vector3 velocity, Entity owner)
        {
            // This is being taken
            Removed = false;

            // Projectiles cannot change height
            velocity.z = 0.0f;

            AmmoVelocity = velocity;
            AmmoPosition = position;
            AmmoOwner = owner;
            // The shape is placed at the start point, so the first collision test does not use the
            // previous use's position.
            AmmoShape.radius = 1.0f;
            AmmoShape.position = new Vec2(position.x, position.y);

            AmmoTimeToLive = 1.0f;
            // Damage is set again because pooled bullets are reused and the base constructor sets
            // 1.0.
            Damage = 0.7f;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public StorageBullet(int listIndex)
            : base(null, null, listIndex, AmmoStorage.ProjectileTypes.Bullet)
        {
            // Overrides the base default of 1.0.
            Damage = 0.7f;
        }

        /// <summary>
        /// Kill the bullet
        /// </summary>
        public override void Kill()
        {
            // Removed stops the same slot from going back to the pool twice when Kill, Remove or
            // repeated calls meet. Kill and Remove do the same thing here.
            if (!Removed)
            {
                God.Remove(this);
                Arena.AmmoStorage.ResetBulletIndex(AmmoType, AmmoListIndex);
                Removed = true;
            }
        }

        /// <summary>
        /// Remove the bullet
        /// </summary>
        public override void Remove()
        {
            if (!Removed)
            {
                God.Remove(this);
                Arena.AmmoStorage.ResetBulletIndex(AmmoType, AmmoListIndex);
                Removed = true;
            }
        }

        /// <summary>
        /// Update method
        /// </summary>
        /// <param name="elapsed">Elapsed time since last update</param>
        public override void Update(float elapsed)
        {
            // The shape follows the position from the last Commit, because Commit moves the bullet
            // after Update.
            AmmoShape.position = new Vec2(AmmoPosition.x, AmmoPosition.y);
        }


        /// <summary>
        /// Commit all variables, must equal eventual change
        /// over Update method
        /// </summary>
        /// <param name="elapsed">lapsed time since last update</param>
        public override void Commit(float elapsed)
        {
            // Movement stays in the plane because Reset zeroed the z velocity. At speed 100 with 1
            // second to live, the bullet covers about 100 units.
            AmmoPosition += AmmoVelocity * elapsed;
            AmmoTimeToLive -= elapsed;

            // The check is strictly below zero, so a bullet landing exactly on 0 stays one more
            // frame, though Active already reports false.
            if(AmmoTimeToLive < 0)
                Remove();
        }
    }
}
