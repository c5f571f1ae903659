/*
 * Builds ready-made particle systems. Each factory creates a Manager with a fixed capacity and
 * adds modifiers in sequence: usually an emitter that spawns particles through a delegate,
 * followed by force, motion and removal steps. The particle structs below carry the state those
 * modifiers read and write through getter and setter pairs. LifeRemove ages particles and culls
 * the expired ones. Force modifiers only add to a particle's force, so a later motion step such as
 * SmokeUpdate must integrate that force and clear it.
 */
using System;
using Vault.Sheet;

namespace Vault.Particles
{
    /// <summary>
    /// Defines Particles and the system they operate in, relative to how they behave.
    /// </summary>
    public static class SystemCreator
    {
        /// <summary>
        /// Builds a gas cloud at the given position with room for 100 particles. These particles
        /// leave through VelocityRemove rather than by age.
        /// </summary>
        public static Manager<SmokeParticle> CreateGasParticleSystem(Vector3 position)
        {
            var manager = new Manager<SmokeParticle>(100);

            manager.AddModifier(new PointEmitterBurst<SmokeParticle>
            (
                position, new Vector3(0, 0, 1), 0.45f, 2, 5,
                delegate(Vector3 p, Vector3 v)
                {
                    // The disruptor is Random() - 0.5, which lies in [-0.5, 0.5), clamped to
                    // [-0.02, 0.02]. Only draws within 0.02 of 0.5 keep their own value, so most
                    // particles turn at exactly +0.02 or -0.02 radians per update. For example, a
                    // draw of 0.8 gives 0.3, which clamps to 0.02.
                    return new SmokeParticle()
                    {
                        position = p,
                        velocity = v,
                        mass = 0.1f,
                        disruptor = Math.Max(Math.Min(Math.Random() - 0.5f, 0.02f), -0.02f)
                    };
                }
            ));

            // Adds 0.2 along z each update. With mass 0.1, SmokeUpdate turns this into a velocity
            // change of 0.2 / 0.1 = 2 units per second along z.
            manager.AddModifier(new UniformForce<SmokeParticle>(new Vector3(0, 0, 0.2f)));
            // Comes after UniformForce, so the force it integrates and then clears includes this
            // update's push.
            manager.AddModifier(new SmokeUpdate<SmokeParticle>());
            // Culls each particle whose velocity Norm() exceeds 10. It is the only removal step in
            // this system.
            manager.AddModifier(new VelocityRemove<SmokeParticle>());

            return manager;
        }

        /// <summary>
        /// Builds a sand puff with room for 3000 particles. PointBurstOnce gets the angle argument
        /// pi / 2 and, unlike the gas emitter, no position.
        /// </summary>
        public static Manager<SandParticle> CreateSandPuffParticleSystem()
        {
            var manager = new Manager<SandParticle>(3000);

            manager.AddModifier(new PointBurstOnce<SandParticle>
            (
                new Vector3(0, 0, 1), (float)System.Math.PI / 2.0f,
                delegate(Vector3 p, Vector3 v)
                {
                    // Scaling x and y by 12 but z by 2 spreads the puff sideways far more than
                    // upward. A direction of (0.6, 0, 0.8) becomes (7.2, 0, 1.6).
                    return new SandParticle()
                    {
                        position = p,
                        velocity = new Vector3(v.x * 12, v.y * 12, v.z * 2),
                        mass = 1,
                        life = 1
                    };
                }
            ));

            manager.AddModifier(new SlowDown<SandParticle>());
            // Adds a constant force of 5.982 toward negative z each update, which PhysicsUpdate
            // then applies.
            manager.AddModifier(new UniformForce<SandParticle>(new Vector3(0, 0, -5.982f)));
            manager.AddModifier(new PhysicsUpdate<SandParticle>());
            // Passes -8 here, where the directional puff passes 0.
            manager.AddModifier(new TouchGroundRemove<SandParticle>(-8));

            return manager;
        }

        /// <summary>
        /// Builds an explosion of up to 2000 particles. ExplodeParticle has no mass or force, so
        /// only modifiers that need just position, velocity and life can run on it.
        /// </summary>
        public static Manager<ExplodeParticle> CreateExplosionParticleSystem()
        {
            var manager = new Manager<ExplodeParticle>(2000);

            manager.AddModifier(new PointBurstOnce<ExplodeParticle>
            (
                new Vector3(0, 0, 1), (float)System.Math.PI,
                delegate(Vector3 p, Vector3 v)
                {
                    // Scales each direction by a random factor in [50, 54). LifeRemove counts down
                    // the 0.4 life.
                    return new ExplodeParticle()
                    {
                        position = p,
                        velocity = v * Math.Random(50, 54),
                        life = 0.4f,
                    };
                }
            ));

            manager.AddModifier(new SimplePhysicsUpdate<ExplodeParticle>());
            // A particle is removed on the first update that finds its life below zero. At steps
            // of 0.25 seconds, life goes 0.4, 0.15, -0.1, and the particle goes on the third
            // update.
            manager.AddModifier(new LifeRemove<ExplodeParticle>());

            return manager;
        }

        /// <summary>
        /// Works like the sand puff, but with the narrower angle argument pi / 4 and different
        /// velocity scaling.
        /// </summary>
        public static Manager<SandParticle> CreateDirectionalSandPuff()
        {
            var manager = new Manager<SandParticle>(3000);

            manager.AddModifier(new PointBurstOnce<SandParticle>
            (
                new Vector3(0, 0, 1), (float)System.Math.PI / 4.0f,
                delegate(Vector3 p, Vector3 v)
                {
                    // Scales x by 8, y by 12 and z by 6, so a direction of (0.6, 0, 0.8) becomes
                    // (4.8, 0, 4.8).
                    return new SandParticle()
                    {
                        position = p,
                        velocity = new Vector3(v.x * 8, v.y * 12, v.z * 6),
                        mass = 1,
                        life = 1
                    };
                }
            ));

            manager.AddModifier(new SlowDown<SandParticle>());
            manager.AddModifier(new UniformForce<SandParticle>(new Vector3(0, 0, -5.982f)));
            manager.AddModifier(new PhysicsUpdate<SandParticle>());
            // Passes 0, where the plain sand puff passes -8.
            manager.AddModifier(new TouchGroundRemove<SandParticle>(0));

            return manager;
        }

         /// <summary>
         /// Builds a small burst of 20 timed smoke particles that are removed by age.
         /// </summary>
         public static Manager<TimedSmokeParticle> CreatePlanarSpreadParticleManager()
        {
            var manager = new Manager<TimedSmokeParticle>(20);
            
            manager.AddModifier(new PlanarSpreadBurstOnce<TimedSmokeParticle>
            (
                delegate(Vector3 position, Vector3 velocity)
                {
                    // A disruptor of 0 makes SmokeUpdate rotate by zero radians, so these
                    // particles keep their heading. Mass 1 keeps its division by mass finite.
                    return new TimedSmokeParticle()
                    {
                        disruptor = 0,
                        force = new Vector3(),
                        life = 1,
                        mass = 1,
                        velocity = velocity,
                        position = position
                    };
                }
            ));

            manager.AddModifier(new SlowDown<TimedSmokeParticle>());
            manager.AddModifier(new SmokeUpdate<TimedSmokeParticle>());
            manager.AddModifier(new LifeRemove<TimedSmokeParticle>());

            return manager;
        }
    }

    /// <summary>
    /// A simple particle that satisfies some modifiers but takes up very little space.
    /// </summary>
    public struct MyParticle : PhysicsParticle
    {
        /// <summary>
        /// A new MyParticle starts with mass 0, so it needs a mass set before any modifier divides
        /// by it.
        /// </summary>
        public Vector3 position, velocity, force;
        public float mass;

        #region PositionParticle Members

        public Vector3 Position()
        {
            return position;
        }

        public void Position(Vector3 position)
        {
            this.position = position;
        }

        #endregion

        #region VelocityParticle Members

        public Vector3 Velocity()
        {
            return velocity;
        }

        public void Velocity(Vector3 velocity)
        {
            this.velocity = velocity;
        }

        #endregion

        #region ForceParticle Members

        public Vector3 Force()
        {
            return force;
        }

        public void Force(Vector3 force)
        {
            this.force = force;
        }

        #endregion

        #region MassParticle Members

        public float Mass()
        {
            return mass;
        }

        public void Mass(float mass)
        {
            this.mass = mass;
        }

        #endregion
    }

    /// <summary>
    /// A particle with a set of attributes that define it as a smoke particle.
    /// </summary>
    public struct SmokeParticle : DisruptorParticle
    {
        /// <summary>
        /// The disruptor is the turn, in radians per update, that SmokeUpdate applies to velocity
        /// about z.
        /// </summary>
        public Vector3 position, velocity, force;
        public float mass, disruptor;

        #region PositionParticle Members

        public Vector3 Position()
        {
            return position;
        }

        public void Position(Vector3 position)
        {
            this.position = position;
        }

        #endregion

        #region VelocityParticle Members

        public Vector3 Velocity()
        {
            return velocity;
        }

        public void Velocity(Vector3 velocity)
        {
            this.velocity = velocity;
        }

        #endregion

        #region ForceParticle Members

        public Vector3 Force()
        {
            return force;
        }

        public void Force(Vector3 force)
        {
            this.force = force;
        }

        #endregion

        #region MassParticle Members

        public float Mass()
        {
            return mass;
        }

        public void Mass(float mass)
        {
            this.mass = mass;
        }

        #endregion

        #region DisruptParticle Members

        public float Disrupt()
        {
            return disruptor;
        }

        public void Disrupt(float disrupt)
        {
            this.disruptor = disrupt;
        }

        #endregion

        /// <summary>
        /// Resets the particle to rest at the origin with mass 1 rather than 0, so SmokeUpdate's
        /// seconds / mass stays finite.
        /// </summary>
        public void Default()
        {
            this.position = new Vector3();
            this.velocity = new Vector3();
            this.force = new Vector3();
            this.mass = 1;
            this.disruptor = 0;
        }
    }

    /// <summary>
    /// A timebound particle with a set of attributes that define it as a smoke particle.
    /// </summary>
    public struct TimedSmokeParticle : DisruptorParticle, LifeParticle
    {
        public Vector3 position, velocity, force;
        /// <summary>
        /// LifeRemove counts life down in seconds, and the particle goes once its life reads below
        /// zero.
        /// </summary>
        public float mass, disruptor, life;

        #region PositionParticle Members

        public Vector3 Position()
        {
            return position;
        }

        public void Position(Vector3 position)
        {
            this.position = position;
        }

        #endregion

        #region VelocityParticle Members

        public Vector3 Velocity()
        {
            return velocity;
        }

        public void Velocity(Vector3 velocity)
        {
            this.velocity = velocity;
        }

        #endregion

        #region ForceParticle Members

        public Vector3 Force()
        {
            return force;
        }

        public void Force(Vector3 force)
        {
            this.force = force;
        }

        #endregion

        #region MassParticle Members

        public float Mass()
        {
            return mass;
        }

        public void Mass(float mass)
        {
            this.mass = mass;
        }

        #endregion

        #region DisruptParticle Members

        public float Disrupt()
        {
            return disruptor;
        }

        public void Disrupt(float disrupt)
        {
            this.disruptor = disrupt;
        }

        #endregion

        #region LifeParticle Members

        public float Life()
        {
            return life;
        }

        public void Life(float life)
        {
            this.life = life;
        }

        #endregion

        /// <summary>
        /// Performs the same reset as SmokeParticle, plus a fresh life of 1 second.
        /// </summary>
        public void Default()
        {
            this.position = new Vector3();
            this.velocity = new Vector3();
            this.force = new Vector3();
            this.mass = 1;
            this.disruptor = 0;
            this.life = 1f;
        }
    }

    /// <summary>
    /// A particle with a set of attributes that define it as a sand particle.
    /// </summary>
    public struct SandParticle : ExplosionParticle
    {
        public Vector3 position, velocity, force;
        public float mass, life;

        #region PositionParticle Members

        public Vector3 Position()
        {
            return position;
        }

        public void Position(Vector3 position)
        {
            this.position = position;
        }

        #endregion

        #region VelocityParticle Members

        public Vector3 Velocity()
        {
            return velocity;
        }

        public void Velocity(Vector3 velocity)
        {
            this.velocity = velocity;
        }

        #endregion

        #region ForceParticle Members

        public Vector3 Force()
        {
            return force;
        }

        public void Force(Vector3 force)
        {
            this.force = force;
        }

        #endregion

        #region MassParticle Members

        public float Mass()
        {
            return mass;
        }

        public void Mass(float mass)
        {
            this.mass = mass;
        }

        #endregion

        #region LifeParticle Members

        public float Life()
        {
            return life;
        }

        public void Life(float life)
        {
            this.life = life;
        }

        #endregion

        /// <summary>
        /// Unlike TimedSmokeParticle, this resets life to 0, which is not below zero. LifeRemove
        /// keeps such a particle for one update, aging it to minus the step, and removes it on the
        /// next.
        /// </summary>
        public void Default()
        {
            this.position = new Vector3();
            this.velocity = new Vector3();
            this.force = new Vector3();
            this.mass = 1;
            this.life = 0;
        }
    }

    /// <summary>
    /// A particle with a set of attributes that define it as an explosion particle.
    /// </summary>
    public struct ExplodeParticle : PositionParticle, VelocityParticle, LifeParticle
    {
        /// <summary>
        /// Has no mass or force fields, because the struct implements only the position, velocity
        /// and life interfaces.
        /// </summary>
        public Vector3 position, velocity;
        public float life;

        #region PositionParticle Members

        public Vector3 Position()
        {
            return position;
        }

        public void Position(Vector3 position)
        {
            this.position = position;
        }

        #endregion

        #region VelocityParticle Members

        public Vector3 Velocity()
        {
            return velocity;
        }

        public void Velocity(Vector3 velocity)
        {
            this.velocity = velocity;
        }

        #endregion

        #region LifeParticle Members

        public float Life()
        {
            return life;
        }

        public void Life(float life)
        {
            this.life = life;
        }

        #endregion

        public void Default()
        {
            this.position = new Vector3();
            this.velocity = new Vector3();
            this.life = 0f;
        }
    }

    /// <summary>
    /// Removes timebound particles whose lifetime has expired.
    /// </summary>
    /// <typeparam name="P"></typeparam>
    public class LifeRemove<P> : Manager<P>.Modifier where P : LifeParticle
    {
        #region Manager<P>.Modifier Members

        /// <summary>
        /// Ages and culls particles in one pass. A dead particle is replaced by the last live one,
        /// and count shrinks without advancing i, so the moved particle is checked in the same
        /// pass; particle order is not kept. With count 3 and slot 0 dead, slot 2 is copied to slot
        /// 0, count becomes 2, and slot 0 is examined again.
        /// </summary>
        public void Update(float seconds, Manager<P> particleManager, ref int count)
        {
            int i = 0;
            while (i < count)
            {
                if (particleManager.Particles[i].Life() < 0)
                {
                    particleManager.Particles[i] = particleManager.Particles[--count];
                }
                else
                {
                    // Only survivors are aged, so a particle is removed on the update after its
                    // life first drops below zero.
                    particleManager.Particles[i].Life(particleManager.Particles[i].Life() - seconds);
                    i++;
                }
            }
        }

        #endregion
    }
}
