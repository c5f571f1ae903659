/*
 * Emits particles from a rectangle centred on an offset, spanned by two unit vectors perpendicular
 * to a normal, and fires them along the normal. The constructor and Modify derive the spanning
 * vectors from the normal. BeginSpawn applies the emitter transform to the normal, the spanning
 * vectors and the offset once per batch. SpawnParticle reads only those transformed copies, so
 * BeginSpawn has to run after any change to the transform, normal or offset.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace SandWars
{
    public class RectangularEmitter : ParticleEmitter
    {
        int width;
        int height;
        Vector3 normal;
        Vector3 biTangent;
        Vector3 biNormal;
        Vector3 transformedNormal;
        Vector3 transformedBiTangent;
        Vector3 transformedBiNormal;
        Vector3 offset;
        Vector3 transformedOffset;
        float speed;
        float speedVariance;
        Random random;
        InitEmitDelegate initializer;

        public RectangularEmitter(Vector3 offset, int width, int height, Vector3 normal, float speed, float speedVariance, InitEmitDelegate initializer) : base()
        {
            this.width = width;
            this.height = height;
            this.normal = Vector3.Normalize(normal);
            this.speed = speed;
            this.speedVariance = speedVariance;
            this.offset = offset;
            this.initializer = initializer;
            random = new Random();
            GenerateTangents(this.normal, out this.biTangent, out this.biNormal);
        }

        /// <summary>
        /// Changes only the values whose flags are set. A new normal is normalized and its spanning
        /// vectors rebuilt. Width, height, speed and initializer apply from the next spawned
        /// particle.
        /// </summary>
        public override void Modify(ParticleEmitterModifier modifier)
        {
            if (modifier.IsNormalSet)
            {
                normal = Vector3.Normalize(modifier.Normal);
                GenerateTangents(normal, out biTangent, out biNormal);
            }

            if (modifier.IsOffsetSet)
                offset = modifier.Offset;

            if (modifier.IsWidthSet)
                width = modifier.Width;

            if (modifier.IsHeightSet)
                height = modifier.Height;

            if (modifier.IsSpeedSet)
                speed = modifier.Speed;

            if (modifier.IsSpeedVarianceSet)
                speedVariance = modifier.SpeedVariance;

            if (modifier.IsInitializerSet)
                initializer = modifier.Initializer;
        }

        /// <summary>
        /// Derives two perpendicular unit vectors from a unit normal. Example: normal (0, 0, 1)
        /// takes the second branch, which gives up × normal = (1, 0, 0) and normal × (1, 0, 0) =
        /// (0, 1, 0), a rectangle in the xy plane.
        /// </summary>
        private void GenerateTangents(Vector3 normal, out Vector3 t, out Vector3 b)
        {
            Vector3 right = new Vector3(1, 0, 0);
            Vector3 up = new Vector3(0, 1, 0);
            Vector3 fwd = new Vector3(0, 0, 1);
            Vector3 tangent, bitangent;

            float dot = Vector3.Dot(normal, fwd);

            // The exact zero test routes normals perpendicular to z through a cross product with
            // z. That set includes (0, 1, 0), where up × normal would be zero. For (1, 0, 0) this
            // branch gives (0, -1, 0) and (0, 0, -1).
            if (dot == 0)
            {
                // get a left vector
                Vector3.Cross(ref normal, ref fwd, out tangent);
                // get an up vector
                Vector3.Cross(ref normal, ref tangent, out bitangent);

                tangent.Normalize();
                bitangent.Normalize();
            }
            else
            {
                Vector3.Cross(ref up, ref normal, out tangent);
                Vector3.Cross(ref normal, ref tangent, out bitangent);
                tangent.Normalize();
                bitangent.Normalize();
            }

            t = tangent;
            b = bitangent;
        }

        public override void BeginSpawn()
        {
            // TransformNormal applies the transform without its translation, so any scale in it
            // also stretches the rectangle and the velocity.
            Vector3.TransformNormal(ref normal, ref transform, out transformedNormal);
            Vector3.TransformNormal(ref biNormal, ref transform, out transformedBiNormal);
            Vector3.TransformNormal(ref biTangent, ref transform, out transformedBiTangent); 
            Vector3.Transform(ref offset, ref transform, out transformedOffset);
        }

        public override void SpawnParticle(ref Particle particle)
        {
            // Random factors in [-1, 1) make width and height half-extents: width 5 places
            // particles up to 5 units either side of the offset.
            Vector3 startPosition = ((float)random.NextDouble() * 2 - 1) * width * transformedBiTangent;
            Vector3 startHeight = ((float)random.NextDouble() * 2 - 1) * height * transformedBiNormal;
            float velocityRandom = ((float)random.NextDouble() * 2 - 1);

            if (initializer == null)
            {
                particle.Mass = 1f;
                particle.Size = 1f;
                particle.Color = Color.White;
                particle.Energy = 1f;
                particle.DeltaSize = 0f;
                particle.DeltaEnergy = 0f;
                particle.DeltaColor = new Vector4(0f, 0f, 0f, 0f);
            }
            else
                initializer(ref particle, ref random);

            // choose a random offset on the rectangle with the direction vectors
            particle.Position = transformedOffset + startPosition + startHeight;
            // Speed 10 with variance 2 gives a speed between 8 and 12 along the transformed
            // normal.
            particle.Velocity = transformedNormal * (speed + speedVariance * velocityRandom);
        }
    }
}
