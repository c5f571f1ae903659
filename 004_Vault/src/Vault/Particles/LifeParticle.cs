/*
 * Gives a particle a float life value, read and written through method overloads.
 */
namespace Vault.Particles {
    public interface LifeParticle : Particle {
        float Life();
        void Life(float life);
    }
}
