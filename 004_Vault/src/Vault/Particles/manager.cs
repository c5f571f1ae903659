/*
 * Holds a fixed-size particle array whose first ActiveParticles entries are live, and advances
 * them by running modifiers in the order they were added. Each modifier gets the live count by
 * reference, so it can change how many particles are live. Update does nothing until Active is set
 * true.
 */
using System.Collections.Generic;

namespace Vault.Particles
{
	public class Manager<Particle>
	{
		public interface Modifier
		{
			void Update(float seconds, Manager<Particle> particles, ref int count);
		}

		private List<Modifier> modifiers = new List<Modifier>();
		private int maxParticles;
		private int activeParticles;
		private bool active;
		private Particle[] particles;

		public Manager(int maxParticles)
		{
			activeParticles = 0;
			this.maxParticles = maxParticles;
			particles = new Particle[maxParticles];
		}

		public void AddModifier(Modifier modifier)
		{
			modifiers.Add(modifier);
		}

		public Modifier GetModifier(int index)
		{
			return modifiers[index];
		}

		public void Update(float seconds)
		{
			if (active)
			{
				foreach (Modifier modifier in modifiers)
				{
					modifier.Update(seconds, this, ref activeParticles);
				}
			}
		}

		public int ActiveParticles { get { return activeParticles; } }
		public int MaxParticles { get { return maxParticles; } }
		public Particle[] Particles { get { return particles; } }
		public bool Active { get { return active; } set { active = value; }}
	}

}
