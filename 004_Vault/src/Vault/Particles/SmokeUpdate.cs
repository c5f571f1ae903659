namespace Vault.Particles
{
    /// <summary>
    /// Modifies a particle to move around randomly, like smoke in the wind.
    /// </summary>
    public class SmokeUpdate<P> : Manager<P>.Modifier where P : DisruptorParticle
    {
    }
}
