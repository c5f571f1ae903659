/*
 * Modifiers update a particle array over elapsed seconds, and count is passed by ref so an update
 * can change it.
 */
namespace Vault.Particles {
    public interface ParticleModifier<TParticle> where TParticle : struct, Particle {
        void Update(float seconds, TParticle[] particles, ref int count);
    }
}
