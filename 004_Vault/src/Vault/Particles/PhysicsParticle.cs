/*
 * Joins PositionParticle, VelocityParticle, ForceParticle and MassParticle into one interface
 * without new members.
 */
namespace Vault.Particles {
    public interface PhysicsParticle : PositionParticle, VelocityParticle, ForceParticle, MassParticle {
    }
}
