namespace Vault.Particles
{
    /// <summary>
    /// Slows particles down, taking away their whole velocity over one second.
    /// </summary>
    public class SlowDown<P> : Manager<P>.Modifier where P : VelocityParticle
    {
        #region Manager<P>.Modifier Members

        public void Update(float seconds, Manager<P> particleManager, ref int count)
        {
            for (int i = 0; i < count; i++)
            {
                particleManager.Particles[i].Velocity(particleManager.Particles[i].Velocity() * Math.Max(0, 1 - seconds));
            }
        }

        #endregion
    }
}
