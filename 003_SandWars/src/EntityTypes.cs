using System;
namespace SandWars
{
    /// <summary>
    /// Core Entity Type is used for telling entities apart
    /// </summary>
    public enum EntityType
    {
        /// <summary>
        /// World is 0, so an EntityType left at its default reads as World.
        /// </summary>
        World = 0,
        Player,
        Enemy,
        Item,
        Bullet
    }
}
