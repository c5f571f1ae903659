/*
 * Removes particles whose velocity Norm() is above 10 by copying the last live particle into the
 * freed slot and shrinking count.
 */
namespace Vault.Particles
{
    public class VelocityRemove<P> : Manager<P>.Modifier where P : VelocityParticle
    {
        #region Manager<P>.Modifier Members

        public void Update(float seconds, Manager<P> particleManager, ref int count)
        {
            int i = 0;
            while (i < count)
            {
                if (particleManager.Particles[i].Velocity().Norm() > 10.0f)
                {
                    particleManager.Particles[i] = particleManager.Particles[--count];
                }
                else
                {
                    // i advances only when nothing was removed, so the particle swapped in is
                    // tested too; particle order is not kept.
                    i++;
                }
            }
        }

        #endregion
    }
}
