/*
 * Drops particles whose z is below the ground height by moving the last live particle into the gap
 * and shrinking count, so order is lost. index is not advanced after a removal, so the moved
 * particle is checked too.
 */
namespace Vault.Particles
{
	public class TouchGroundRemove<P> : Manager<P>.Modifier where P : PositionParticle
	{
		private float ground;

		public TouchGroundRemove(float ground)
		{
			this.ground = ground;
		}

		public void Update(float seconds, Manager<P> particleManager, ref int count)
		{
			int index = 0;
			while (index < count)
			{
				if (particleManager.Particles[index].Position().z < ground)
				{
					particleManager.Particles[index] = particleManager.Particles[--count];
				}
				else
				{
					index = index + 1;
				}
			}
		}

	}

}
