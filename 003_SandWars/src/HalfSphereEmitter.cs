/*
 * Particle emitter that launches particles outward from a half sphere. BeginSpawn caches the
 * normal and offset transformed by the emitter transform. Each SpawnParticle then picks a uniform
 * random direction on the unit sphere, flips it into the half facing the cached normal, runs the
 * initializer, and places the particle radius units out along that direction. Its speed is the
 * base speed plus or minus the variance.
 */
#region Using Statements
using System;

using Microsoft.Xna.Framework;

using Vault;

using Vector3 = Microsoft.Xna.Framework.Vector3;
#endregion

namespace SandWars
{
    public class HalfSphereEmitter : ParticleEmitter
    {
        #region Fields

        Random random = new Random();

        float p0 = Vault.Math.Sqrt(0.5f);
        float p1 = 1.0f / (2.0f * Vault.Math.Sqrt(0.5f));
        float p2 = -1.0f / (4.0f * Vault.Math.Sqrt(0.5f));
        float p3 = 3.0f / (12.0f * Vault.Math.Sqrt(0.5f));
        float p4 = -15.0f / (48.0f * Vault.Math.Sqrt(0.5f));
        
        float radius, speed, speedVariance;
        Vector3 normal, offset, transformedNormal, transformedOffset;
        InitEmitDelegate initializer;
        #endregion

        /// <summary>
        /// Initializes a new instance of HalfSphereEmitter.
        /// </summary>
        /// <param name="normal">Normal in world space.</param>
        /// <param name="offset">Offset in local space.</param>
        public HalfSphereEmitter(Vector3 normal, Vector3 offset,
            float radius, float speed, float speedVariance, InitEmitDelegate initializer)
        {
            if (initializer == null)
                throw new ArgumentNullException("Initializer cannot be null");

            this.normal = normal;
            this.offset = offset;

            this.radius = radius;
            this.speed = speed;
            this.speedVariance = speedVariance;
            this.initializer = initializer;
        }

        /// <summary>
        /// Only fields whose matching Is...Set flag is true are replaced; the others keep their
        /// values.
        /// </summary>
        public override void Modify(ParticleEmitterModifier modifier)
        {
            if (modifier.IsNormalSet)
                this.normal = modifier.Normal;
            if (modifier.IsOffsetSet)
                this.offset = modifier.Offset;

            if (modifier.IsRadiusSet)
                this.radius = modifier.Radius;
            if (modifier.IsSpeedSet)
                this.speed = modifier.Speed;
            if (modifier.IsSpeedVarianceSet)
                this.speedVariance = modifier.SpeedVariance;

            if (modifier.IsInitializerSet)
                this.initializer = modifier.Initializer;
        }

        /// <summary>
        /// Must run before spawning after any transform change, since SpawnParticle reads only
        /// these cached values.
        /// </summary>
        public override void BeginSpawn()
        {
            Vector3.TransformNormal(ref normal, ref transform, out transformedNormal);
            Vector3.Transform(ref offset, ref transform, out transformedOffset);
        }

        public override void SpawnParticle(ref Particle particle)
        {
            float rand1, rand2, product;
            do
            {
                // Rejection sampling: a pair is kept only inside the unit disk, so product stays
                // below 1 and the square root below is real.
                rand1 = ((float)random.NextDouble() * 2 - 1);
                rand2 = ((float)random.NextDouble() * 2 - 1);
                product = rand1 * rand1 + rand2 * rand2;
            } while (product >= 1.0f);
            float scale = 2.0f * Vault.Math.Sqrt(1.0f - product);

            // Marsaglia's mapping from the disk to the unit sphere. For example, rand1 0.6 and
            // rand2 0 give product 0.36, scale 1.6 and direction (0.96, 0, 0.28), which has length
            // 1.
            Vector3 randomHalfSphere = new Vector3(rand1 * scale, rand2 * scale, 1.0f - 2.0f * product);
            if (Vector3.Dot(randomHalfSphere, transformedNormal) < 0)
                randomHalfSphere = -randomHalfSphere;
            
            // Initialize the particle
            initializer.Invoke(ref particle, ref random);

            // The initializer has already run, so the position and velocity set here replace
            // whatever it set.
            particle.Position = transformedOffset + radius * randomHalfSphere;
            // Speed 10, variance 2 and a random draw of 0.75 give 10 + 0.5 * 2 = 11.
            particle.Velocity = (speed + ((float)random.NextDouble() * 2 - 1) * speedVariance) * randomHalfSphere;
        }
    }
}
