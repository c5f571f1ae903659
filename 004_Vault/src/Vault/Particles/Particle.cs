/*
 * An empty interface, so implementing it requires no members at all.
 */
namespace Vault.Particles {
    public interface Particle {
    }
}
