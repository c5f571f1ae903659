/*
 * Spawns particles at one transformed point, each moving in a random direction. The speed of each
 * particle falls between speed and speed plus speedVariance. BeginSpawn transforms the offset once
 * by the inherited transform, and each later SpawnParticle call reuses that point, so BeginSpawn
 * must run first for the current transform. Modify replaces only the settings that a modifier
 * flags as set.
 */
using Microsoft.Xna.Framework;
using System;

namespace SandWars
{
    public class RandomDirectionEmitter : ParticleEmitter
    {
        private Random random;
        private Vector3 offset;
        private Vector3 transformedOffset;
        private float speed;
        private float speedVariance;
        /// <summary>
        /// When null, SpawnParticle gives each particle fixed white defaults instead.
        /// </summary>
        private InitEmitDelegate initializer;

        public RandomDirectionEmitter(Vector3 offset, float speed,
                                      float speedVariance, InitEmitDelegate initializer)
        {
            this.offset = offset;
            this.speed = speed;
            this.speedVariance = speedVariance;
            this.initializer = initializer;

            random = new Random();
        }

        public override void Modify(ParticleEmitterModifier modifier)
        {
            if (modifier.IsOffsetSet)
            {
                offset = modifier.Offset;
            }
            if (modifier.IsSpeedSet)
            {
                speed = modifier.Speed;
            }
            if (modifier.IsSpeedVarianceSet)
            {
                speedVariance = modifier.SpeedVariance;
            }
            if (modifier.IsInitializerSet)
            {
                initializer = modifier.Initializer;
            }
        }

        public override void BeginSpawn()
        {
            Vector3.Transform(ref offset, ref transform, out transformedOffset);
        }

        public override void SpawnParticle(ref Particle particle)
        {
            // Each component is uniform in [-1, 1). The vector is normalized below, so only its
            // direction is kept.
            float x = (float)random.NextDouble() * 2 - 1;
            float y = (float)random.NextDouble() * 2 - 1;
            float z = (float)random.NextDouble() * 2 - 1;

            if (initializer == null)
            {
                particle.Mass = 1.0f;
                particle.Size = 1.0f;
                particle.Color = Microsoft.Xna.Framework.Color.White;
                particle.Energy = 1.0f;
                particle.DeltaSize = 0.0f;
                particle.DeltaEnergy = 0.0f;
                particle.DeltaColor = new Vector4(0, 0, 0, 0);
            }
            else
            {
                // The initializer gets the same Random by reference, so its draws continue the
                // emitter's sequence.
                initializer(ref particle, ref random);
            }

            Vector3 normalized = new Vector3(x, y, z);
            normalized.Normalize();
            particle.Position = transformedOffset;
            // The magnitude lies in [speed, speed + speedVariance): a speed of 5 and a variance of
            // 2 give from 5 up to just under 7.
            particle.Velocity = (speed + speedVariance * (float)random.NextDouble()) * normalized;
        }
    }
}
