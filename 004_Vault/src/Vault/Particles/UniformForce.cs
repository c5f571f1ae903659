/*
 * Adds one fixed force vector to every live particle's accumulated force each update. The force
 * keeps adding up unless a later modifier clears it, as SmokeUpdate does after integrating it.
 */
namespace Vault.Particles
{
    public class UniformForce<P> : Manager<P>.Modifier where P : ForceParticle
    {
        Vector3 force;

        public UniformForce(Vector3 force)
        {
            this.force = force;
        }

        #region Manager<P>.Modifier Members

        public void Update(float seconds, Manager<P> particleManager, ref int count)
        {
            for (int i = 0; i < count; i++)
            {
                particleManager.Particles[i].Force(particleManager.Particles[i].Force() + force);
            }
        }

        #endregion
    }
}
