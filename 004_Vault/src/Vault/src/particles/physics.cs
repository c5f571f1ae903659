using Vault;

namespace Vault.Particles
{

	public class SimplePhysicsUpdate<P> : Manager<P>.Modifier where P : VelocityParticle, PositionParticle
	{

		public void Update(float seconds, Manager<P> particleManager, ref int count)
		{
			for (int i = 0; i < count; ++i)
			{
				Vector3 a = new Vector3(1.0f, 1.0f, 1.0f);
				particleManager.Particles[i].Velocity(particleManager.Particles[i].Velocity() + a * seconds);
				particleManager.Particles[i].Position(particleManager.Particles[i].Position() + particleManager.Particles[i].Velocity() * seconds);
			}
		}

	}

	public class PhysicsUpdate<P> : Manager<P>.Modifier where P : PhysicsParticle
	{
	}

}
