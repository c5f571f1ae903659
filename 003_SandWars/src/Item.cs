/*
 * Provides the shared base for collectible and objective items in the arena. SwitchModel builds a
 * fresh model instance for the item type, places it in its own group and gives it a circular
 * collision shape. The circle holds the item's x and y, and the group holds its height. Commit
 * spins the item and bobs it up and down while keeping it above the terrain. Kill and KillInstant
 * deactivate the item and remove it from the asset manager's level items.
 */
using System;
using Vault;
using DalbeNo;
using Vault.Scene;
using static DalbeNo.Collide;
using SandWars;


namespace SandWars
{
    public abstract class Item : Entity
    {
        protected Node model;
        protected Group group;
        /// <summary>
        /// Countdown in seconds until the bob direction flips.
        /// </summary>
        private float mElevation = 3;
        private bool elevate;
        internal float mCoolDown = 1.0f;
        /// <summary>
        /// Collision circle kept 0.25 larger than the nominal radius; it carries the item's x and
        /// y.
        /// </summary>
        private Circle shape;
        private bool mActive;

        public ItemInfo itemInfo = new ItemInfo();
        public float radius; 

        public Item(Vector3 position, float radius, AllItems type)
        {
            SwitchModel(position, radius, type);           
        }
        /// <summary>
        /// Can be called again on a live item to change its type, which builds a new model and
        /// group and reactivates it.
        /// </summary>
        public void SwitchModel(Vector3 position, float radius, AllItems type)
        {
            this.radius = radius;
            mActive = true;
            ItemType = type;
            Transform transform = Transform.Identity;
            model = Creation.GetItemModel(type);
            group = new Group("Item", transform);            
            group.Add(model);
            group.Local.Position = position;
            shape = new Circle(radius + 0.25f, new Vector2(position.x, position.y));
        }
        public override Vector3 Velocity()
        {
            return new Vector3();
        }
        public AllItems ItemType
        {
            get;
            private set;
        }
        public override EntityType Type()
        {
            return EntityType.Item;
        }
        public override Shape Shape()
        {
            return shape;
        }
        public override bool Active()
        {
            return mActive;
        }
        public bool ActiveItem
        {
            get
            {
                return mActive;
            }
            set
            {
                mActive = value;
            }
        }
        /// <summary>
        /// Combines the circle's x and y with the group's height, so both must be updated together;
        /// Position(Vector3) does this.
        /// </summary>
        public override Vector3 Position()
        {
            return new Vector3(shape.position.x, shape.position.y, group.Local.Position.z);
        }
        public override void Position(Vector3 position)
        {
            group.Local.Position = position;
            shape.position = new Vector2(position.x, position.y);
        }
        /// <summary>
        /// Removes the item unconditionally, whereas KillInstant only does so while it is still
        /// active.
        /// </summary>
        public virtual void Kill()
        {
            ActiveItem = false;
            Arena.AssetManager.RemoveItemLevel(this);
        }
        public virtual void KillInstant()
        {
            if (ActiveItem)
            {
                ActiveItem = false;
                Arena.AssetManager.RemoveItemLevel(this);
            }
        }
        public float Radius()
        {
            return radius;
        }
        public override void Update(float elapsed)
        {
        }
        /// <summary>
        /// Rotates about the z axis by the elapsed time each frame.
        /// </summary>
        public override void Commit(float elapsed)
        {
            group.Local.Orientation *= Vault.Matrix3x3.Rotation(elapsed, 0, 0, 1);
            float groundHeight = Arena.Heightmap[Position().x, Position().y];
            mElevation -= elapsed;
            // Every 3 seconds the direction flips, so at 1.5 units per second the item moves 4.5
            // units each way; it rises first because elevate starts false, and it is never lower
            // than 4 units above the heightmap.
            if (mElevation < 0)
            {
                mElevation = 3;
                elevate = !elevate;
            }
            if (elevate)
            {
                group.Local.Position.z -= elapsed * 1.5f;
            }
            else
            {
                group.Local.Position.z += elapsed * 1.5f;
            }
            // keep above ground
            group.Local.Position.z = Vault.Math.Max(group.Local.Position.z, groundHeight + 4);
        }
        public Group Model
        {
            get
            {
                return group;
            }
        }
        public float CoolDown
        {
            get
            {
                return mCoolDown;
            }
        }
        public void ShapePosition(Vector2 position)
        {
            shape.position = position;
        }
    }
}
