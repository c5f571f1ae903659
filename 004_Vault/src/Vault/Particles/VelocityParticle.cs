/*
 * Gives a particle a three-component velocity that can be read and written.
 */
using Microsoft.Xna.Framework;

namespace Vault.Particles {
    public interface VelocityParticle : Particle {
        Vector3 Velocity();
        void Velocity(Vector3 velocity);
    }
}
