/*
 * Spawns particles at one offset point with velocities lying in the plane perpendicular to a
 * normal, in a random direction within that plane. Speeds range from speed minus to speed plus
 * speedVariance. Modify changes selected settings from a ParticleEmitterModifier, regenerating the
 * in-plane axes when the normal changes. BeginSpawn must run before a batch of SpawnParticle
 * calls, because it caches the offset and axes transformed by the inherited transform.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace SandWars
{
    public class PlanarSpreadEmitter : ParticleEmitter
    {
        float speedVariance;
        Vector3 offset;
        Vector3 transformedOffset;

        Vector3 normal;
        Vector3 tangent;
        Vector3 biNormal;

        Vector3 transformedNormal;
        Vector3 transformedTangent;
        Vector3 transformedBiNormal;

        Random random;

        float speed;
        InitEmitDelegate initializer;

        public PlanarSpreadEmitter(Vector3 offset, Vector3 normal, float speed, float speedVariance, InitEmitDelegate initializer)
        {
            this.normal = normal;
            this.speed = speed;
            this.offset = offset;
            this.random = new Random();
            // random must already exist here, because GenerateTangents draws a random vector from
            // it.
            this.GenerateTangents(normal, out tangent, out biNormal);
            // Inherited emission rate, fixed at one particle per second until changed elsewhere.
            this.spawnsPerSecond = 1f;
            this.speedVariance = speedVariance;
            this.initializer = initializer;
        }

        public override void Modify(ParticleEmitterModifier modifier)
        {
            if(modifier.IsNormalSet) 
            {
                this.normal = modifier.Normal;
                this.GenerateTangents(this.normal, out tangent, out biNormal);
            }

            if (modifier.IsOffsetSet)
            {
                this.offset = modifier.Offset;
            }

            if (modifier.IsSpeedSet)
            {
                this.speed = modifier.Speed;
            }

            if (modifier.IsSpeedVarianceSet)
            {
                this.speedVariance = modifier.SpeedVariance;
            }

            if (modifier.IsInitializerSet)
            {
                this.initializer = modifier.Initializer;
            }
        }

        /// <summary>
        /// Projects a random vector off the normal (Gram-Schmidt) to get the tangent, and crosses
        /// it with the normal to get the binormal. This yields two unit axes perpendicular to the
        /// normal only when the normal itself has unit length.
        /// </summary>
        private void GenerateTangents(Vector3 normal, out Vector3 t, out Vector3 b)
        {
            Vector3 v = new Vector3((float)random.NextDouble(), (float)random.NextDouble(), (float)random.NextDouble());
            float dot = Vector3.Dot(normal, v);
            Vector3 s = v - normal * dot;
            s.Normalize();
            t = s;
            b = Vector3.Cross(normal, t);
        }

        /// <summary>
        /// Returns +1 or -1 with equal chance.
        /// </summary>
        private int RandomSign()
        {
            int res = random.Next(2);
            return res == 1 ? 1 : -1;
        }

        /// <summary>
        /// The offset is transformed as a point, so translation applies. The three directions use
        /// TransformNormal, which ignores translation.
        /// </summary>
        public override void BeginSpawn()
        {
            Vector3.Transform(ref offset, ref transform, out transformedOffset);            
            Vector3.TransformNormal(ref normal, ref transform, out transformedNormal);
            Vector3.TransformNormal(ref tangent, ref transform, out transformedTangent);
            Vector3.TransformNormal(ref biNormal, ref transform, out transformedBiNormal);            
        }

        public override void SpawnParticle(ref Particle particle)
        {
            //giving the speed to the border point of circle
            float activeTangent = (float)random.NextDouble() * 2 - 1;
            float activeBinormal = (float)Math.Sqrt(1 - activeTangent * activeTangent) * RandomSign();
            float spreadVariance = (float)random.NextDouble() * 2 - 1;
            Vector3 particleVelocity = ((activeTangent * transformedTangent)
                + (activeBinormal * transformedBiNormal)) * (speed + (speedVariance * spreadVariance));


            // Defaults with no initializer: unit mass, energy and size, opaque white, and no
            // change over time.
            if (this.initializer == null)
            {
                particle.Mass = 1f;
                particle.Energy = 1f;
                particle.Size = 1f;
                particle.Color = new Color((byte)255, (byte)255, (byte)255, (byte)255);
                particle.DeltaEnergy = 0f;
                particle.DeltaSize = 0f;
                particle.DeltaColor = new Vector4(0f, 0f, 0f, 0f);
            }
            else
            {
                this.initializer(ref particle, ref this.random);
            }
            
            // Position and velocity are assigned after the initializer, so any values it writes to
            // them are overwritten.
            particle.Position = transformedOffset;
            particle.Velocity = particleVelocity;
        }
    }
}
