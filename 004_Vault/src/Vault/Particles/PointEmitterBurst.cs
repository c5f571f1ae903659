using System;

namespace Vault.Particles
{
    /// <summary>
    /// Emits, burstsPerSecond times a second, particlesPerBurst particles from position, flying off in random
    /// directions at most spread radians away from direction, with unit speed; create makes a particle from
    /// its position and velocity.
    /// </summary>
    public class PointEmitterBurst<P> : Manager<P>.Modifier
    {
        private Vector3 position;
        private Vector3 direction;
        private float spread;
        private float burstsPerSecond;
        private int particlesPerBurst;
        private Func<Vector3, Vector3, P> create;
        private float time;

        public PointEmitterBurst(Vector3 position, Vector3 direction, float spread, float burstsPerSecond, int particlesPerBurst, Func<Vector3, Vector3, P> create)
        {
            this.position = position;
            this.direction = direction.Normalize();
            this.spread = spread;
            this.burstsPerSecond = burstsPerSecond;
            this.particlesPerBurst = particlesPerBurst;
            this.create = create;
        }

        #region Manager<P>.Modifier Members

        public void Update(float seconds, Manager<P> particleManager, ref int count)
        {
            for (time += seconds * burstsPerSecond; time >= 1; --time)
            {
                for (int i = 0; i < particlesPerBurst && count < particleManager.MaxParticles; i++)
                {
                    particleManager.Particles[count++] = create(position, PointBurstOnce<P>.RandomDirection(direction, spread));
                }
            }
        }

        #endregion
    }
}
