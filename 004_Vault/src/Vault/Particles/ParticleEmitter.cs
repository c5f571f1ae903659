/*
 * Emitters fill in a struct particle passed by reference and state a spawn rate per second.
 */
namespace Vault.Particles {
    public interface ParticleEmitter<TParticle> where TParticle : struct, Particle {
        void SpawnParticle(ref TParticle particle);
        float SpawnsPerSecond { get; }
    }
}
