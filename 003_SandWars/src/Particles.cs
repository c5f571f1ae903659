/*
 * Removes particles with energy at or below zero by copying the last live particle into their slot
 * and shrinking count, then rechecking that slot; order isn't preserved.
 */
namespace SandWars
{
    public class ParticleEnergySink : ParticleModifier
    {
        // Update

        public void Update(float seconds, Particle[] particles, ref int count)
        {
            int c = 0;
            while (c < count)
            {
                if (particles[c].Energy <= 0.0f)
                {
                    particles[c] = particles[--count];
                }
                else
                {
                    c++;
                }
            }
        }
    }
}
