/*
 * Gives a particle a single float disrupt value that can be read and written.
 */
using Microsoft.Xna.Framework;

namespace Vault.Particles {
    public interface DisruptParticle : Particle {
        float Disrupt();
        void Disrupt(float disrupt);
    }
}
