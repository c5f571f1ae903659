using System;

namespace Vault.Particles
{
    /// <summary>
    /// Emits, on the update after each call to Burst, a ring of particles from a point, flying off with unit
    /// speed in directions evenly spread over the xy plane; create makes a particle from its position and velocity.
    /// </summary>
    public class PlanarSpreadBurstOnce<P> : Manager<P>.Modifier
    {
        private Func<Vector3, Vector3, P> create;
        private Vector3 position;
        private int pending;

        public PlanarSpreadBurstOnce(Func<Vector3, Vector3, P> create)
        {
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
            for (int i = 0; i < pending && count < particleManager.MaxParticles; i++)
            {
                float angle = 2 * Math.Pi * i / pending;
                particleManager.Particles[count++] = create(position, new Vector3(Math.Cos(angle), Math.Sin(angle), 0));
            }
            pending = 0;
        }

        #endregion
    }
}
