/*
 * Plays grenade explosions from a fixed pool of twenty package pairs. Each pair holds a smoke
 * system with a planar spread emitter and a flame system with a random direction emitter.
 * Initialize creates every package, so it has to run before Explode. Explode takes the first slot
 * whose two emitters are both disconnected, places both emitters with one transform, bursts them
 * and passes them to the particle system manager. When no slot is free, the explosion is skipped.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;


namespace SandWars
{
    public static class GrenadeExplosion
    {
        struct GrenadeExplosePackage
        {
            public ParticleSystemPackage[] Package;
        }

        /// <summary>
        /// Twenty slots cap how many explosions can play at once.
        /// </summary>
        static GrenadeExplosePackage[] packages = new GrenadeExplosePackage[20];

        public static void Initialize()
        {
            for (int i = 0; i < packages.Length; i++)
            {
                packages[i] = new GrenadeExplosePackage();
                packages[i].Package = new ParticleSystemPackage[2]; 

                packages[i].Package[0] = new ParticleSystemPackage();
                packages[i].Package[0].ParticleData = new ParticleData(100);
                packages[i].Package[0].ParticleTexture = Arena.Content.Load<Texture2D>("ParticleTexture\\Smoke");
                // Smoke particles start at size 3 to 5, with DeltaSize 17 to 27, DeltaEnergy
                // between -0.9 and -1.4 and DeltaRotation between -1 and 1. DeltaColor is zero, so
                // they stay white.
                packages[i].Package[0].ParticleEmitter = new
                    PlanarSpreadEmitter(
                    new Vector3(0, 0, 0),
                    new Vector3(0, 0, 1),
                    90, 20,
                    delegate(ref Particle particle, ref Random random)
                    {
                        particle.Color = Color.White;
                        particle.Energy = 1f;
                        particle.Mass = 1f;
                        particle.Rotation = 0f;
                        particle.Size = 3f + ((float)random.NextDouble() * 2f);
                        particle.DeltaColor = new Vector4(0f, 0f, 0f, 0f);
                        particle.DeltaEnergy = -.9f - ((float)random.NextDouble() * .5f);
                        particle.DeltaRotation = ((float)random.NextDouble() * 2) - 1;
                        particle.DeltaSize = ((float)random.NextDouble() * 10f) + 17f;
                    });

                packages[i].Package[1] = new ParticleSystemPackage();
                packages[i].Package[1].ParticleData = new ParticleData(100);
                packages[i].Package[1].ParticleTexture = Arena.Content.Load<Texture2D>("WeaponTextures\\FlameTexture");
                // Flame particles start at size 2 to 3, with DeltaSize 15 to 25 and a fixed
                // DeltaEnergy of -1.3. DeltaColor lowers red, green and blue by 0.4 each and
                // leaves alpha alone, so they darken.
                packages[i].Package[1].ParticleEmitter = new
                    RandomDirectionEmitter(
                    new Vector3(0, 0, 2), 7, 2,
                    delegate(ref Particle particle, ref Random random)
                    {
                        particle.Color = Color.White;
                        particle.Energy = 1f;
                        particle.Mass = 1f;
                        particle.Rotation = 0f;
                        particle.Size = 2f + ((float)random.NextDouble() * 1f);
                        particle.DeltaColor = new Vector4(-.4f, -.4f, -.4f, 0f);
                        particle.DeltaEnergy = -1.3f;
                        particle.DeltaRotation = ((float)random.NextDouble() * 2) - 1;
                        particle.DeltaSize = ((float)random.NextDouble() * 10f) + 15f;
                    });
            }


        }

        public static void Explode(Vector3 position, float scale)
        {
            int index = -1;
            for (int i = 0; i < packages.Length; i++)
            {
                // A slot counts as free only when neither of its emitters is connected, so a slot
                // with one system still running is passed over.
                if (!((packages[i].Package[0].ParticleEmitter.IsConnected || packages[i].Package[1].ParticleEmitter.IsConnected)))
                {
                    index = i;
                    break;
                }
            }

            if (index == -1)
                return;

            // With XNA's row-vector matrices the scale applies first and the translation second.
            // The emitters are therefore scaled about their origin and then moved to position.
            Matrix xform = Matrix.CreateScale(scale) * Matrix.CreateTranslation(position);
            packages[index].Package[0].ParticleEmitter.Transform = xform;
            packages[index].Package[1].ParticleEmitter.Transform = xform;
            packages[index].Package[0].ParticleEmitter.BurstEmit(80);
            packages[index].Package[1].ParticleEmitter.BurstEmit(50);

            Arena.ParticleSystemManager.Play(packages[index].Package[1], ParticleSystemID.GrenadeExplosion_SmokeRandomSpread);
            Arena.ParticleSystemManager.Play(packages[index].Package[0], ParticleSystemID.GrenadeExplosion_SmokePlanarSpread);
        }
    }
}
