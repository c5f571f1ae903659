/*
 * Gives a particle a three-component position that can be read and written.
 */
using Microsoft.Xna.Framework;

namespace Vault.Particles {
    public interface PositionParticle : Particle {
        Vector3 Position();
        void Position(Vector3 position);
    }
}
