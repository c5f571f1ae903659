using Vault;

namespace SandWars
{
    /// <summary>
    /// Enemy is an Abstract class and all enemy types must inherit from this class.
    /// Enemy just implements the Collidable interface and all other interfaces
    /// and functions are up to the individual enemies.
    /// </summary>
    public abstract class Enemy : Entity
    {
        /// <summary>
        /// Bounce function to be implemented by all Enemys
        /// </summary>
        /// <param name="normal">The normal to bounce on</param>
        /// <param name="entity">The Entity that the individual Enemy collide with</param>
        public abstract void Bounce(Vector2 normal, Entity entity);

        /// <summary>
        /// Bounce function to be implemented by all Enemys
        /// </summary>
        /// <param name="normal">The normal to bounce on</param>
        /// <param name="entity">The Entity that the individual Enemy collide with</param>
        public abstract void BounceAPlayer(Vector2 normal, Entity entity);

        /// <summary>
        /// Returns whether or not the enemy is collidable.
        /// </summary>
        /// <returns></returns>
        public abstract bool Collidable();

        /// <summary>
        /// Hit function to be implemented by all Enemys. Each enemy type decides for itself how the
        /// given Projectile affects it.
        /// </summary>
        public abstract void Hit(Projectile bullet);

        /// <summary>
        /// React function to be implemented by all Enemys
        /// </summary>
        /// <param name="player">The Player who you react towards</param>
        public abstract void React(Player player);

        /// <summary>
        /// Returns the EnemyTypes value for this enemy. Every concrete enemy must supply its own,
        /// so code that holds a plain Enemy reference can still tell the kinds apart.
        /// </summary>
        public abstract EnemyTypes EType();
    }
}
