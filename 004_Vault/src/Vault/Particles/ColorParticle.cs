/*
 * Gives a particle a four-component color that can be read and written.
 */
using Microsoft.Xna.Framework;

namespace Vault.Particles {
    public interface ColorParticle : Particle {
        Vector4 Color();
        void Color(Vector4 color);
    }
}
