/*
 * Joins PhysicsParticle and DisruptParticle into one interface, adding no members.
 */
namespace Vault.Particles {
    public interface DisruptorParticle : PhysicsParticle, DisruptParticle {
    }
}
