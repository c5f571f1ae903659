/*
 * The abstract emitter stores a spawn request, a rate and a transform. The no-argument Emit stores
 * -1, Emit(n) and BurstEmit(n) store n, with only BurstEmit raising IsBurst, and EndEmit stores 0;
 * these methods just set what LeftToSpawn and IsBurst report. PointEmitter spawns particles from
 * one offset point in a random cone around a direction. BeginSpawn transforms the offset and the
 * direction basis by the current Transform once, and SpawnParticle uses those cached results.
 * BeginSpawn must therefore run after any Transform or Modify change and before spawning.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace SandWars
{
    public abstract class ParticleEmitter
    {
        private bool isConnected = false;
        private bool burstEmit = false;
        private int totalParticlesToSpawn = 0;
        protected Matrix transform;
        protected float spawnsPerSecond = 1;
        
        public ParticleEmitter()
        {
            transform = Matrix.Identity;
        }

        public abstract void SpawnParticle(ref Particle particle);

        public void Emit()
        {
            // The stored -1 is distinct from any count given to Emit(n) and from the 0 that
            // EndEmit stores.
            totalParticlesToSpawn = -1;
            burstEmit = false;
        }
        public void BurstEmit(uint numParticles)
        {
            // The uint is cast to int unchecked, so counts above int.MaxValue come out negative.
            totalParticlesToSpawn = (int)numParticles;
            burstEmit = true;
        }
        public void Emit(uint numParticles)
        {
            totalParticlesToSpawn = (int)numParticles;
            burstEmit = false;
        }
        public void EndEmit()
        {
            totalParticlesToSpawn = 0;
            burstEmit = false;
        }

        /// <summary>
        /// The base Modify ignores the modifier. PointEmitter overrides it.
        /// </summary>
        public virtual void Modify(ParticleEmitterModifier modifier)
        {
            // EMPTY!
        }

        public virtual void BeginSpawn()
        {
            // EMPTY!
        }

        public virtual void EndSpawn()
        {
            // EMPTY!
        }

        public float SpawnsPerSecond
        {
            get { return spawnsPerSecond; }
            set { spawnsPerSecond = value; }
        }

        public int LeftToSpawn
        {
            get { return totalParticlesToSpawn; }
        }

        public bool IsBurst
        {
            get { return burstEmit; }
        }

        public Matrix Transform
        {
            get { return transform; }
            set { transform = value; }
        }

        public bool IsConnected
        {
            get { return isConnected; }
            // Only code in the same assembly can change the connection flag.
            internal set { isConnected = value; }
        }
    }

    public class PointEmitter : ParticleEmitter
    {
        private InitEmitDelegate initializer;

        private float spread;
        private float speed;
        private float speedVariance;

        Vector3 normal;
        Vector3 tangent;
        Vector3 biNormal;
        Vector3 offset;

        Vector3 transformedOffset;
        Vector3 transformedNormal;
        Vector3 transformedTangent;
        Vector3 transformedBiNormal;

        System.Random random;

        public PointEmitter(Vector3 offset, Vector3 direction, float spread, float speed, float speedVariance, InitEmitDelegate init)
        {
            normal = Vector3.Normalize(direction);
            this.spread = spread;
            this.speed = speed;
            this.speedVariance = speedVariance;
            this.offset = offset;
            random = new System.Random();
            this.initializer = init;
            // The tangent basis is built once here and rebuilt in Modify whenever a new normal is
            // set.
            GenerateTangents(normal, out tangent, out biNormal);
            spawnsPerSecond = 1f;
        }

        public override void Modify(ParticleEmitterModifier modifier)
        {
            // Only fields whose matching Is…Set flag is on are replaced. All others keep their
            // current values.
            if (modifier.IsOffsetSet)
            { offset = modifier.Offset; }
            if (modifier.IsNormalSet)
            { normal = modifier.Normal; GenerateTangents(normal, out tangent, out biNormal); }
            if (modifier.IsSpreadSet)
            { spread = modifier.Spread; }
            if (modifier.IsSpeedSet)
            { speed = modifier.Speed; }
            if (modifier.IsSpeedVarianceSet)
            { speedVariance = modifier.SpeedVariance; }
            if (modifier.IsInitializerSet)
            { initializer = modifier.Initializer; }
        }

        private void GenerateTangents(Vector3 normal, out Vector3 tangent, out Vector3 biNormal)
        {
            Vector3 xAxis = new Vector3(1.0f, 0.0f, 0.0f);
            Vector3 yAxis = new Vector3(0.0f, 1.0f, 0.0f);
            Vector3 zAxis = new Vector3(0.0f, 0.0f, 1.0f);

            Vector3 t = new Vector3();
            Vector3 b = new Vector3();

            float dotResult = Vector3.Dot(normal, zAxis);

            // When the normal lies exactly in the XY plane, the tangent is normal × Z. Otherwise
            // it is Y × normal, which cannot be zero because the normal then has a nonzero z. For
            // example, normal (1, 0, 0) gives tangent (0, -1, 0) and binormal (0, 0, -1), and
            // normal (0, 0, 1) gives tangent (1, 0, 0) and binormal (0, 1, 0).
            if (dotResult == 0.0f)
            {
                Vector3.Cross(ref normal, ref zAxis, out t);
                Vector3.Cross(ref normal, ref t, out b);
                t.Normalize();
                b.Normalize();
            }
            else
            {
                Vector3.Cross(ref yAxis, ref normal, out t);
                Vector3.Cross(ref normal, ref t, out b);
                t.Normalize();
                b.Normalize();
            }

            tangent = t;
            biNormal = b;
        }

        private int RandomSign()
        {
            // Next(2) returns 0 or 1, which map to -1 or +1 with equal chance.
            int index = random.Next(2);
            if (index == 1)
            {
                return 1;
            }
            else
            {
                return -1;
            }
        }

        public override void BeginSpawn()
        {
            // The offset is a point, so Transform applies translation. The basis vectors are
            // directions, so TransformNormal leaves translation out.
            Vector3.Transform(ref offset, ref transform, out transformedOffset);
            Vector3.TransformNormal(ref normal, ref transform, out transformedNormal);
            Vector3.TransformNormal(ref tangent, ref transform, out transformedTangent);
            Vector3.TransformNormal(ref biNormal, ref transform, out transformedBiNormal);
        }

        public override void SpawnParticle(ref Particle particle)
        {
            float cosine = (float)random.NextDouble() * 2 - 1;
            // The cosine is drawn uniformly in [-1, 1) and the sine gets a random sign, so
            // (cosine, sine) always lies on the unit circle in the tangent plane.
            float sine = (float)Math.Sqrt(1 - cosine * cosine) * RandomSign();
            float spreadFactor = spread * ((((float)random.NextDouble() * 2) - 1));
            // spreadFactor lies in [-spread, spread) and tilts the normal toward the circle point.
            // With an untransformed unit basis, a factor of 1 gives a 45° tilt.
            Vector3 dir = Vector3.Normalize((transformedNormal + spreadFactor * (transformedTangent * cosine + transformedBiNormal * sine)));
            // The speed is drawn uniformly from [speed − speedVariance, speed + speedVariance).
            Vector3 velocity = (dir * (speed + speedVariance * (float)((random.NextDouble() * 2) - 1)));
            if (initializer == null)
            {
                // Without an initializer, the particle is white with mass, energy and size 1, and
                // nothing changes over time.
                particle.Mass = 1f;
                particle.Energy = 1f;
                particle.Size = 1f;

                particle.Color = Color.White;
                particle.DeltaColor = new Vector4(0f, 0f, 0f, 0f);
                particle.DeltaEnergy = 0f;
                particle.DeltaSize = 0f;
                
            }
            else
            {
                // The initializer receives the emitter's own Random by ref.
                initializer(ref particle, ref random);
            }
            // Velocity and position are set after the initializer, so they replace any values it
            // wrote.
            particle.Velocity = velocity;
            particle.Position = transformedOffset;
        }
    }
}
