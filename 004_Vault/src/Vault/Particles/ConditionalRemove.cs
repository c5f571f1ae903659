using Xna = Microsoft.Xna.Framework;

namespace Vault.Particles
{
    /// <summary>
    /// Never call update with this class directly. Add it to the set in the intended order. Then use
    /// Manager.Update to invoke it.
    /// </summary>
    public class ConditionalRemove<P> : Manager<P>.Modifier
    {
        /// <summary>
        /// Returning true keeps the particle and returning false removes it.
        /// </summary>
        public delegate bool Condition(ref P particle);

        private Condition condition;

        public ConditionalRemove(Condition condition)
        {
            this.condition = condition;
        }

        /// <summary>
        /// Removal does not keep particle order. Slots at the new count and beyond still hold stale
        /// copies that are never cleared.
        /// </summary>
        public void Update(float seconds, Manager<P> particleManager, ref int count)
        {
            int i = 0;
            while (i < count)
            {
                // if the condition does not hold for the current particle, then swap the last
                // particle into its place and decrement count by one. leave i as it is so the
                // swapped particle gets checked next iteration.
                if (!condition(ref particleManager.Particles[i]))
                {
                    particleManager.Particles[i] = particleManager.Particles[--count];
                }
                else
                {
                    ++i;
                }
            }
        }
    }
}
