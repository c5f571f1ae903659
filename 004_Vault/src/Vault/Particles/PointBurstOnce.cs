using System;

namespace Vault.Particles
{
    /// <summary>
    /// Emits, on the update after each call to Burst, one burst of particles from a point, flying off in random
    /// directions at most spread radians away from direction, with unit speed; create makes a particle from
    /// its position and velocity.
    /// </summary>
    public class PointBurstOnce<P> : Manager<P>.Modifier
    {
        private Vector3 direction;
        private float spread;
        private Func<Vector3, Vector3, P> create;
        private Vector3 position;
        private int pending;

        public PointBurstOnce(Vector3 direction, float spread, Func<Vector3, Vector3, P> create)
        {
            this.direction = direction.Normalize();
            this.spread = spread;
            this.create = create;
        }

        public void Burst(Vector3 position, int count)
        {
            this.position = position;
            pending = count;
        }

        #region Manager<P>.Modifier Members

        public void Update(float seconds, Manager<P> particleManager, ref int count)
        {
            for (; pending > 0 && count < particleManager.MaxParticles; --pending)
            {
                particleManager.Particles[count++] = create(position, RandomDirection(direction, spread));
            }
            pending = 0;
        }

        #endregion

        /// <summary>
        /// A random unit vector at most spread radians away from the unit vector direction.
        /// </summary>
        internal static Vector3 RandomDirection(Vector3 direction, float spread)
        {
            Vector3 side = direction.Cross(Math.Abs(direction.x) < 0.9f ? new Vector3(1, 0, 0) : new Vector3(0, 1, 0)).Normalize();
            side *= Matrix3x3.Rotation(Math.Random(0, 2 * Math.Pi), direction.x, direction.y, direction.z);
            float angle = Math.Random(0, spread);
            return direction * Math.Cos(angle) + side * Math.Sin(angle);
        }
    }
}
