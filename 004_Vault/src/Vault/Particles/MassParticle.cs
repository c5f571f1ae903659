/*
 * Gives a particle a float mass value, read and written through method overloads.
 */
namespace Vault.Particles {
    public interface MassParticle : Particle {
        float Mass();
        void Mass(float mass);
    }
}
