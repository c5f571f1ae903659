/*
 * Joins PhysicsParticle and LifeParticle into one interface, adding no members of its own.
 */
namespace Vault.Particles {
    public interface ExplosionParticle : PhysicsParticle, LifeParticle {
    }
}
