/*
 * Updates particles in place; count is passed by reference and may change.
 */
namespace SandWars
{
    public interface ParticleModifier
    {
        void Update(float seconds, Particle[] particles, ref int count);
    }
}
