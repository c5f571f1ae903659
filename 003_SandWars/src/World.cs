using System;
using Vault;
using static DalbeNo.Collide;

namespace SandWars
{
    /// <summary>
    /// Invisible entity in the world where collision occurs
    /// </summary>
    public class World : Entity
    {
        /// <summary>
        /// Control whether we're active or not.
        /// </summary>
        private bool active = true;
        
        /// <summary>
        /// A fixed collision segment. Its shape is a two-point mesh, position and velocity are
        /// always zero, and writes to Position are ignored.
        /// </summary>
        private Shape shape;

        /// <summary>
        /// Identifier of the segment this world piece belongs to.
        /// </summary>
        public int SegmentID { get; private set; }

        /// <summary>
        /// World constructor
        /// </summary>
        /// <param name="start">The start of the world</param>
        /// <param name="end">The end of the world</param>
        public World(Vector2 start, Vector2 end, int id)
        {
            SegmentID = id;
            // The mesh is built once from start to end; nothing in this class replaces it.
            shape = new Mesh(new Vector2[] { start, end });
        }

        /// <summary>
        /// We're an unique entity.
        /// </summary>
        /// <returns>The type of entity we are</returns>
        public override EntityType Type()
        {
            return EntityType.World;
        }

        /// <summary>
        /// Mesh that makes up the world.
        /// </summary>
        /// <returns>The world mesh</returns>
        public override Shape Shape()
        {
            return shape;
        }

        /// <summary>
        /// Get Worlds position.
        /// </summary>
        /// <returns>Position</returns>
        public override Vector3 Position()
        {
            return new Vector3();
        }

        /// <summary>
        /// Directly set Worlds position.
        /// </summary>
        /// <param name="position">Position</param>
        public override void Position(Vector3 position)
        {
            // We don't move
        }

        /// <summary>
        /// Velocity of the world.
        /// </summary>
        /// <returns>Velocity</returns>
        public override Vector3 Velocity()
        {
            return new Vector3();
        }

        /// <summary>
        /// Activated/Deactivated World.
        /// </summary>
        /// <returns>Active</returns>
        public override bool Active()
        {
            // This starts true, and this class only ever sets it back to true.
            return active;
        }

        /// <summary>
        /// Turns on collision.
        /// </summary>
        public void Activate()
        {
            active = true;
        }

        /// <summary>
        /// Normally update, for stuff without physics.
        /// </summary>
        /// <param name="elapsed">Time elapsed since the last call</param>
        public override void Update(float elapsed)
        {
        }

        /// <summary>
        /// Commit us to the simulation.
        /// </summary>
        /// <param name="elapsed">Time elapsed since the last call</param>
        public override void Commit(float elapsed)
        {
        }
    }
}
