/*
 * Gives a particle a three-component force vector that can be read and written.
 */
using Microsoft.Xna.Framework;

namespace Vault.Particles {
    public interface ForceParticle : Particle {
        Vector3 Force();
        void Force(Vector3 force);
    }
}
