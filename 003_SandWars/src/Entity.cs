/*
 * Base for everything the arena tracks; the constructor gives each entity a grid table entry and a
 * list entry that point back to it, and subclasses supply identity, shape, motion and a two-step
 * Update then Commit per frame.
 */
using static DalbeNo.Collide;
using Vault;

namespace SandWars
{
    public abstract class Entity // One of the superclasses of all entities
    {
        public TableObject<Entity> GridObject { get; protected set; }

        public ListObject<Entity> ListObject { get; protected set; }

        public Entity()
        {
            GridObject = new TableObject<Entity>(this, 0);
            ListObject = new ListObject<Entity>(this);
        }

        public abstract EntityType Type();
        public abstract Shape Shape();
        public abstract bool Active();
        public abstract Vector3 Position();
        public abstract void Position(Vector3 position);
        public abstract Vector3 Velocity();
        /// <summary>
        /// Update is where decisions and velocity changes happen; Commit then applies the result to
        /// position.
        /// </summary>
        public abstract void Update(float elapsed);    // stuff happens
        public abstract void Commit(float elapsed);    // state stuff happens
    }
}
