/*
 * Damps every live particle's velocity in proportion to elapsed time.
 */
using Microsoft.Xna.Framework;

namespace SandWars
{
    public class ParticleSlower : ParticleModifier
    {
        float slowPerSecond;

        public ParticleSlower(float slowPerSecond)
        {
            this.slowPerSecond = slowPerSecond;
        }

        public void Update(float seconds, Particle[] particles, ref int count)
        {
            for (int i = 0; i < count; i++)
            {
                // Example: slowPerSecond 2 with seconds 0.1 scales velocity by 0.8. A product
                // above 1 reverses the direction.
                particles[i].Velocity += -particles[i].Velocity * slowPerSecond * seconds;
            }
        }
    }
}
