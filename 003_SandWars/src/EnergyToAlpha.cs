/*
 * Sets alpha from energy for the first count particles: energy 1 gives 255, and 0.5 gives 127
 * after truncation.
 */
using Vault.Particles;
using Vault;
using Microsoft.Xna.Framework;

namespace SandWars
{
    /// <summary>
    /// Produces particle.Color.A based on particle.Energy.
    /// </summary>
    public class EnergyToAlpha : ParticleModifier
    {
        public void Update(float seconds, Particle[] particles, ref int count)
        {
            for (int i = 0; i < count; i++)
            {
                particles[i].Color.A = (byte)(particles[i].Energy * 255);
            }
        }
    }

}
