/*
 * Two modifiers move the first count particles by stepping velocity first and then moving position
 * with the new velocity.
 */
using Vault;

namespace Vault.Particles
{

	public class SimplePhysicsUpdate<P> : Manager<P>.Modifier where P : VelocityParticle, PositionParticle
	{

		public void Update(float seconds, Manager<P> particleManager, ref int count)
		{
			for (int i = 0; i < count; ++i)
			{
				// This is a fixed acceleration of one unit on every axis, so with seconds = 0.5
				// each velocity component grows by 0.5.
				Vector3 a = new Vector3(1.0f, 1.0f, 1.0f);
				particleManager.Particles[i].Velocity(particleManager.Particles[i].Velocity() + a * seconds);
				particleManager.Particles[i].Position(particleManager.Particles[i].Position() + particleManager.Particles[i].Velocity() * seconds);
			}
		}

	}

	public class PhysicsUpdate<P> : Manager<P>.Modifier where P : PhysicsParticle
	{

		/// <summary>
		/// Accelerates each particle by its force over its mass, moves it and clears the force for the next update.
		/// </summary>
		public void Update(float seconds, Manager<P> particleManager, ref int count)
		{
			for (int i = 0; i < count; ++i)
			{
				particleManager.Particles[i].Velocity(particleManager.Particles[i].Velocity() + particleManager.Particles[i].Force() * (seconds / particleManager.Particles[i].Mass()));
				particleManager.Particles[i].Position(particleManager.Particles[i].Position() + particleManager.Particles[i].Velocity() * seconds);
				// The force goes back to zero, so forces must be applied again before every
				// update, and a leftover force is not added twice.
				particleManager.Particles[i].Force(new Vector3());
			}
		}

	}

}
