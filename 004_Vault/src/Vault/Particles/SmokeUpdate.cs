namespace Vault.Particles
{
    /// <summary>
    /// Modifies a particle to move around randomly, like smoke in the wind.
    /// </summary>
    public class SmokeUpdate<P> : Manager<P>.Modifier where P : DisruptorParticle
    {
        #region Manager<P>.Modifier Members

        /// <summary>
        /// Accelerates each particle by its force, turns its velocity about z by its disruptor (radians
        /// per update), moves it and clears the force for the next update.
        /// </summary>
        public void Update(float seconds, Manager<P> particleManager, ref int count)
        {
            for (int i = 0; i < count; i++)
            {
                // v += F·dt/m, which divides by mass, so mass must be non-zero. Example: force
                // (0,0,0.2), mass 0.1 and dt 0.5 add 1 to z velocity.
                Vector3 velocity = particleManager.Particles[i].Velocity() + particleManager.Particles[i].Force() * (seconds / particleManager.Particles[i].Mass());
                // Turns the velocity about the z axis by Disrupt() each update, however long dt
                // is.
                velocity *= Matrix3x3.Rotation(particleManager.Particles[i].Disrupt(), 0, 0, 1);
                particleManager.Particles[i].Velocity(velocity);
                // Position uses the velocity just updated, not the old one.
                particleManager.Particles[i].Position(particleManager.Particles[i].Position() + velocity * seconds);
                // Force is cleared here, so force modifiers must run before this one in every
                // update or their push is lost.
                particleManager.Particles[i].Force(new Vector3());
            }
        }

        #endregion
    }
}
