/*
 * Emits particles from a flat ring around an offset point, all moving along one normal direction.
 * The constructor normalizes the normal and derives two in-plane axes from it. BeginSpawn
 * transforms the offset and all three axes by the inherited transform. SpawnParticle reads only
 * those transformed copies, so BeginSpawn must run after any change of transform, offset or normal
 * and before spawning.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using Vec3 = Microsoft.Xna.Framework.Vector3;

namespace SandWars
{
    public class CircularEmitter : ParticleEmitter
    {
        Random random;

        Vec3 offset;
        Vec3 transformedOffset;

        float outerRadius;
        Vec3 normal;
        Vec3 tangent;
        Vec3 binormal;

        Vec3 transformedNormal;
        Vec3 transformedTangent;
        Vec3 transformedBinormal;

        float speed;
        float speedVariance;

        float innerRadius;

        InitEmitDelegate initializer;

        public CircularEmitter(
            Vec3 offset,
            float outerRadius,
            float innerRadius,
            Vec3 normal,
            float speed,
            float speedVariance,
            InitEmitDelegate initializer)
        {
            normal.Normalize();
            this.offset = offset;
            this.outerRadius = outerRadius;
            this.innerRadius = innerRadius;
            this.normal = normal;
            this.speed = speed;
            this.speedVariance = speedVariance;
            this.initializer = initializer;
            this.random = new Random();

            GenerateTangents(normal, out tangent, out binormal);
        }

        /// <summary>
        /// Builds the tangent and binormal perpendicular to the normal by crossing it with a helper
        /// axis: Z when the normal is exactly perpendicular to Z, otherwise Y. For normal (0,0,1)
        /// the dot is 1, so the tangent is Y × Z = (1,0,0) and the binormal is normal × tangent =
        /// (0,1,0).
        /// </summary>
        private void GenerateTangents(Vec3 normal, out Vec3 t, out Vec3 b)
        {
            Vec3 yAxis = Vec3.UnitY;
            Vec3 zAxis = Vec3.UnitZ;
            Vec3 temp;
            Vec3 binormal;

            float dotProduct = Vec3.Dot(normal, zAxis);

            if (dotProduct == 0)
            {
                Vec3.Cross(ref normal, ref zAxis, out temp);
                Vec3.Cross(ref normal, ref temp, out binormal);
                temp.Normalize();
                binormal.Normalize();
            }
            else
            {
                Vec3.Cross(ref yAxis, ref normal, out temp);
                Vec3.Cross(ref normal, ref temp, out binormal);
                temp.Normalize();
                binormal.Normalize();
            }

            t = temp;
            b = binormal;
        }

        public override void BeginSpawn()
        {
            Vec3.Transform(ref offset, ref transform, out transformedOffset);
            Vec3.TransformNormal(ref normal, ref transform, out transformedNormal);
            Vec3.TransformNormal(ref tangent, ref transform, out transformedTangent);
            Vec3.TransformNormal(ref binormal, ref transform, out transformedBinormal);
        }

        public override void SpawnParticle(ref Particle particle)
        {
            // The angle is uniform over a full turn and the radius is uniform between the inner
            // and outer radius, so per unit area particles crowd toward the inner edge. With inner
            // 2, outer 4 and a draw of 0.5 the radius is 3. Speed runs from speed up to speed plus
            // speedVariance.
            float angle = (float)random.NextDouble() * Vault.Math.Pi * 2;
            float radius = this.innerRadius + (float)random.NextDouble() * (this.outerRadius - this.innerRadius);
            float speed = (float)random.NextDouble() * this.speedVariance + this.speed;

            float x = Vault.Math.Cos(angle) * radius;
            float y = Vault.Math.Sin(angle) * radius;

            if (initializer == null)
            {
                particle.Mass = 1;
                particle.Size = 1f;
                particle.Color = Color.White;
                particle.Energy = 1f;
                particle.DeltaSize = 0f;
                particle.DeltaEnergy = 0f;
                particle.DeltaColor = new Vector4(0, 0, 0, 0);
            }
            else
            {
                // A supplied initializer replaces the defaults above and shares the emitter's own
                // Random by reference.
                initializer(ref particle, ref this.random);
            }

            // Position and velocity are written after the initializer, so they override anything
            // it set for them.
            particle.Position = transformedOffset + x * transformedTangent + y * transformedBinormal;
            particle.Velocity = transformedNormal * speed;
        }

        public override void Modify(ParticleEmitterModifier modifier)
        {
            // A new normal rebuilds only the untransformed axes, and a new offset likewise waits
            // for the next BeginSpawn. Radii, speeds and initializer apply from the very next
            // particle.
            if (modifier.IsNormalSet)
            {
                this.normal = modifier.Normal;
                GenerateTangents(this.normal, out tangent, out binormal);
            }

            if (modifier.IsOffsetSet)
            {
                this.offset = modifier.Offset;
            }

            if (modifier.IsRadiusSet)
            {
                this.outerRadius = modifier.Radius;
            }

            if (modifier.IsInnerRadiusSet)
            {
                this.innerRadius = modifier.InnerRadius;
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
    }
}
