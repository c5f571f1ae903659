/*
 * Builds ready-made particle emitters for the game's visual effects, one static factory method per
 * effect. Each method sets up a start position, an Up axis and speed values, then defines an
 * InitEmitDelegate that gives each new particle its starting color, energy, mass, rotation and
 * size, plus the per-step change of each. The method passes that delegate to one of five emitter
 * shapes (circular, point, rectangular, random-direction or planar-spread) and returns the new
 * emitter. Every call creates a fresh emitter. The methods share no state, except the static
 * Arena.Random that some delegates read instead of their own random parameter.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace SandWars
{
    /// <summary>
    /// Stateless factory: every member is static and builds its emitter from literals and its own
    /// arguments, so the methods can be called in any order and as often as needed.
    /// </summary>
    public static class FindEmitter
    {
        #region Explosions

        /// <summary>
        /// Builds a white burst on a filled disc of radius 3 around the origin, where inner radius
        /// 0 means no hole. Particles move at speed 5 with variation 2, start at size 1 and grow by
        /// 2 per step.
        /// </summary>
        public static ParticleEmitter PlayerExplosionEmitter(int spawnPerSecond)
        {
            Vector3 Position = new Vector3(0, 0, 0);
            float OuterRadius = 3;
            float InnerRadius = 0;
            Vector3 Up = new Vector3(0, 0, 1);
            float Speed = 5;
            float SpeedVariation = 2;

            InitEmitDelegate Init = delegate(ref Particle particle, ref Random random)
            {
                particle.Color = Color.White;
                particle.Energy = 1f;
                particle.Mass = 0f;
                particle.Rotation = 0;
                particle.Size = 1f;

                particle.DeltaColor = new Vector4(0, 0, 0, 0);
                // -1 / 2.5 evaluates to -0.4. If the particle update subtracts this once per unit
                // of elapsed time, a starting energy of 1 runs out after 2.5 units.
                particle.DeltaEnergy = -1 / 2.5f;
                particle.DeltaRotation = 0;
                particle.DeltaSize = 2;
            };
            return new CircularEmitter(Position, OuterRadius, InnerRadius, Up, Speed, SpeedVariation, Init) { SpawnsPerSecond = spawnPerSecond };
        }

        /// <summary>
        /// Point burst for the spit impact. Speeds are bounded between 1 and 8 with variation 4.
        /// Particles are GreenYellow, weigh 10 and start at size 0.8.
        /// </summary>
        public static ParticleEmitter CrawlerSpitExplosion(int spawnPerSecond)
        {
            Vector3 Position = new Vector3(0, 0, 0);
            Vector3 Up = new Vector3(0, 0, 1);
            float MinSpeed = 1;
            float MaxSpeed = 8;
            float SpeedVariation = 4;

            InitEmitDelegate Init = delegate(ref Particle particle, ref Random random)
            {
                particle.Color = Color.GreenYellow;
                particle.Energy = 1f;
                particle.Mass = 10;
                particle.Rotation = 0;
                particle.Size = 0.8f;

                particle.DeltaColor = new Vector4(0, 0, 0, 0);
                // Draws from the shared Arena.Random, not the delegate's random parameter.
                // NextDouble returns a value in [0, 1), so the delta falls in [-2.7, -1.7), and
                // each particle gets its own rate.
                particle.DeltaEnergy = (-2.7f + (float)Arena.Random.NextDouble());
                particle.DeltaRotation = 0;
                particle.DeltaSize = .7f;
            };
            return new PointEmitter(Position, Up, MinSpeed, MaxSpeed, SpeedVariation, Init) { SpawnsPerSecond = spawnPerSecond };
        }

        /// <summary>
        /// The color argument is captured by the delegate, so every particle this emitter ever
        /// spawns uses that one color. Passing 0.5 as both inner and outer radius gives a ring of
        /// exactly radius 0.5, and speed variation 0 keeps every particle at speed 0.1.
        /// </summary>
        public static ParticleEmitter CrawlerSpit(int spawnPerSecond, Color color)
        {
            Vector3 Position = new Vector3(0, 0, 0);
            float OuterRadius = 0.5f;
            float InnerRadius = 0.5f;
            Vector3 Up = new Vector3(0, 0, 1);
            float Speed = .1f;
            float SpeedVariation = 0f;

            InitEmitDelegate Init = delegate(ref Particle particle, ref Random random)
            {
                particle.Color = color;
                particle.Energy = 1f;
                particle.Mass = 0f;
                particle.Rotation = 0;
                particle.Size = 1f;

                particle.DeltaColor = new Vector4(0, 0, 0, 0);
                // -1 / 0.4 evaluates to -2.5, the fastest energy drain among the fixed-value
                // effects here apart from GrenadeExplosion and Flamer.
                particle.DeltaEnergy = -1 / 0.4f;
                particle.DeltaRotation = 0;
                particle.DeltaSize = .7f; ;
            };
            return new CircularEmitter(Position, OuterRadius, InnerRadius, Up, Speed, SpeedVariation, Init) { SpawnsPerSecond = spawnPerSecond };
        }

        /// <summary>
        /// Black smoke from a small disc of radius 0.5. It shares its structure with
        /// SurvivorPodSmoke, but the particles are smaller (3.5) and drain energy more slowly.
        /// </summary>
        public static ParticleEmitter TurretPodSmoke(int spawnPerSecond)
        {
            Vector3 Position = new Vector3(0, 0, 0);
            float OuterRadius = .5f;
            float InnerRadius = 0;
            Vector3 Up = new Vector3(0, 0, 1);
            float Speed = 3f;
            float SpeedVariation = 1;

            InitEmitDelegate Init = delegate(ref Particle particle, ref Random random)
            {
                particle.Color = Color.Black;
                particle.Energy = .9f;
                particle.Mass = 1;
                particle.Size = 3.5f;
                // Random starting rotation in [0, 2), so neighbouring puffs do not line up.
                particle.Rotation = (float)random.NextDouble() * 2;

                // Negative RGB deltas with alpha delta 0 darken the color over time without
                // changing its opacity channel.
                particle.DeltaColor = new Vector4(-.1f, -.1f, -.1f, 0);
                // -(0.4 + [0, 0.2)) gives a delta in (-0.6, -0.4]. For example, a draw of 0.5
                // gives -0.5.
                particle.DeltaEnergy = -(.4f + (float)random.NextDouble() * .2f);
                // (NextDouble + 0.2) * 0.8 gives growth in [0.16, 0.96). The leading "1 *" does
                // not change the value.
                particle.DeltaSize = 1 * ((float)random.NextDouble() + .2f) * .8f;
                particle.DeltaRotation = (float)random.NextDouble() * 2;
            };
            return new CircularEmitter(Position, OuterRadius, InnerRadius, Up, Speed, SpeedVariation, Init) { SpawnsPerSecond = spawnPerSecond };
        }

        /// <summary>
        /// Same smoke recipe as TurretPodSmoke, with a wider disc (radius 3.5) and a starting size
        /// of 5.
        /// </summary>
        public static ParticleEmitter SurvivorPodSmoke(int spawnPerSecond)
        {
            Vector3 Position = new Vector3(0, 0, 0);
            float OuterRadius = 3.5f;
            float InnerRadius = 0;
            Vector3 Up = new Vector3(0, 0, 1);
            float Speed = 3f;
            float SpeedVariation = 1;

            InitEmitDelegate Init = delegate(ref Particle particle, ref Random random)
            {
                particle.Color = Color.Black;
                particle.Energy = .9f;
                particle.Mass = 1;
                particle.Size = 5;
                particle.Rotation = (float)random.NextDouble() * 2;

                particle.DeltaColor = new Vector4(-.1f, -.1f, -.1f, 0);
                // -(1.6 + [0, 1)) gives a delta in (-2.6, -1.6]. That is about four times the
                // turret smoke's drain, so these larger puffs fade sooner.
                particle.DeltaEnergy = -(1.6f + (float)random.NextDouble());
                particle.DeltaSize = 1 * ((float)random.NextDouble() + .2f) * .8f;
                particle.DeltaRotation = (float)random.NextDouble() * 2;
            };
            return new CircularEmitter(Position, OuterRadius, InnerRadius, Up, Speed, SpeedVariation, Init) { SpawnsPerSecond = spawnPerSecond };
        }

        /// <summary>
        /// Red sparks from the ring between radius 2 and 3 (an annulus, since the inner radius is
        /// not 0). The tiny start size of 0.2 grows by 0.2 per step.
        /// </summary>
        public static ParticleEmitter PodGroundExplosion(int spawnPerSecond)
        {
            Vector3 Position = new Vector3(0, 0, 0);
            float OuterRadius = 3;
            float InnerRadius = 2;
            Vector3 Up = new Vector3(0, 0, 1);
            float Speed = 4;
            float SpeedVariation = 2;

            InitEmitDelegate Init = delegate(ref Particle particle, ref Random random)
            {
                particle.Color = Color.Red;
                particle.Energy = 1f;
                particle.Mass = 0f;
                particle.Rotation = 0;
                particle.Size = .2f;

                particle.DeltaColor = new Vector4(0, 0, 0, 0);
                particle.DeltaEnergy = -1 / 2.5f;
                particle.DeltaRotation = 0;
                particle.DeltaSize = .2f;
            };

            return new CircularEmitter(Position, OuterRadius, InnerRadius, Up, Speed, SpeedVariation, Init) { SpawnsPerSecond = spawnPerSecond };
        }

        #endregion

        /// <summary>
        /// Ground dust under a walker, spawned over a 1-by-1 rectangle. Width and Height are ints,
        /// so only whole sizes can be set here.
        /// </summary>
        public static ParticleEmitter EnemyWalk(int spawnPerSecond)
        {
            Vector3 Position = new Vector3(0, 0, 0);
            int Width = 1;
            int Height = 1;
            Vector3 Up = new Vector3(0, 0, 1);
            float Speed = 2;
            float SpeedVariation = 1;

            InitEmitDelegate Init = delegate(ref Particle particle, ref Random random)
            {
                particle.Color = Color.White;
                particle.Energy = .75f;
                particle.Mass = 1;
                // Start size in [0.6, 1.6); the +0.6 keeps particles visible at spawn.
                particle.Size = (float)random.NextDouble() + .6f;
                particle.Rotation = 0;

                particle.DeltaSize = (float)random.NextDouble() * 2;
                particle.DeltaColor = new Vector4(-.1f, -.1f, -.1f, 0);
                // -(NextDouble + 2.5) * 0.3 gives a delta in (-1.05, -0.75]. For example, a draw
                // of 0.5 gives -0.9.
                particle.DeltaEnergy = -((float)random.NextDouble() + 2.5f) * .3f;
                particle.DeltaRotation = 0;
            };
            return new RectangularEmitter(Position, Width, Height, Up, Speed, SpeedVariation, Init) { SpawnsPerSecond = spawnPerSecond };
        }

        /// <summary>
        /// Hit spray from a single point with a very wide speed range, 0.3 to 30, so a few
        /// particles shoot far while most stay close.
        /// </summary>
        public static ParticleEmitter EnemyHit(int particlePerSecond)
        {
            Vector3 Position = new Vector3(0, 0, 0);
            Vector3 Up = new Vector3(0, 0, 1);
            float MinSpeed = .3f;
            float MaxSpeed = 30;
            float SpeedVariation = 2;

            InitEmitDelegate Init = delegate(ref Particle particle, ref Random random)
            {
                particle.Color = Color.White;
                // Each property below makes a separate draw from Arena.Random, so energy, size and
                // rotation vary independently. Energy starts in [0.5, 1.5).
                particle.Energy = (float)Arena.Random.NextDouble() + .5f;
                particle.Mass = 3;
                // Size in [1.5, 1.8), rotation on the next line in [0, 6).
                particle.Size = (float)Arena.Random.NextDouble() * 0.3f + 1.5f;
                particle.Rotation = (float)Arena.Random.NextDouble() * 6;

                particle.DeltaColor = new Vector4(0, 0, 0, 0);
                // Delta in (-2.8, -2.5], and growth on the next line in [1, 1.5).
                particle.DeltaEnergy = -((float)Arena.Random.NextDouble() * 0.3f + 2.5f);
                particle.DeltaSize = (float)Arena.Random.NextDouble() * 0.5f + 1;
                particle.DeltaRotation = 0;
            };
            return new PointEmitter(Position, Up, MinSpeed, MaxSpeed, SpeedVariation, Init) { SpawnsPerSecond = particlePerSecond };
        }

        #region Grasshopper

        /// <summary>
        /// Dust kicked up from a point, with speeds from 1 up to 70 and a large variation of 20.
        /// Particles start at size [3, 4) and grow by [0, 2.2) per step.
        /// </summary>
        public static ParticleEmitter GrassHopperJump(int particlePerSecond, float speed)
        {
            Vector3 Position = new Vector3(0);
            Vector3 Up = new Vector3(0, 0, 1);
            float MinSpeed = 1;
            float MaxSpeed = 70;
            float SpeedVariation = 20;

            InitEmitDelegate Init = delegate(ref Particle particle, ref Random random)
            {
                particle.Color = Color.White;
                particle.Energy = .75f;
                particle.Mass = 1;
                particle.Size = (float)random.NextDouble() + 3;
                particle.Rotation = 0;

                particle.DeltaSize = (float)random.NextDouble() * 2.2f;
                particle.DeltaColor = new Vector4(0, 0, 0, 0);
                // -(NextDouble + 2) gives a delta in (-3, -2]. Together with the starting energy
                // of 0.75, this makes the dust short-lived.
                particle.DeltaEnergy = -((float)random.NextDouble() + 2);
                particle.DeltaRotation = 0;
            };
            return new PointEmitter(Position, Up, MinSpeed, MaxSpeed, SpeedVariation, Init) { SpawnsPerSecond = particlePerSecond };
        }

        /// <summary>
        /// Uses the same particle recipe as GrassHopperJump but a narrower spread (maximum 60,
        /// variation 10). No spawn rate is assigned, so the emitter keeps whatever SpawnsPerSecond
        /// its constructor leaves.
        /// </summary>
        public static ParticleEmitter GrassHopperLand()
        {
            Vector3 Position = new Vector3(0);
            Vector3 Up = new Vector3(0, 0, 1);
            float MinSpeed = 1;
            float MaxSpeed = 60;
            float SpeedVariation = 10;

            InitEmitDelegate Init = delegate(ref Particle particle, ref Random random)
            {
                particle.Color = Color.White;
                particle.Energy = .75f;
                particle.Mass = 1;
                particle.Size = (float)random.NextDouble() + 3;
                particle.Rotation = 0;

                particle.DeltaSize = (float)random.NextDouble() * 2.2f;
                particle.DeltaColor = new Vector4(0, 0, 0, 0);
                particle.DeltaEnergy = -((float)random.NextDouble() + 2);
                particle.DeltaRotation = 0;
            };
            return new PointEmitter(Position, Up, MinSpeed, MaxSpeed, SpeedVariation, Init);
        }
        #endregion

        #region Worm

        /// <summary>
        /// Sand burst on the ring between the caller's inner and outer radii. Callers control the
        /// footprint, while speed (6 ± 2) and the particle recipe stay fixed.
        /// </summary>
        public static ParticleEmitter WormSandEmerge(int particlePerSecond, float outerRadius, float innerRadius)
        {
            Vector3 Position = new Vector3(0, 0, 0);
            float OuterRadius = outerRadius;
            float InnerRadius = innerRadius;
            Vector3 Up = new Vector3(0, 0, 1);
            float Speed = 6f;
            float SpeedVariation = 2f;

            InitEmitDelegate Init = delegate(ref Particle particle, ref Random random)
            {
                particle.Color = Color.White;
                particle.Energy = .65f;
                particle.Mass = 1;
                // Start size in [4, 5) and growth in [0, 2.2). The constant -0.5 energy delta
                // means only size varies between particles.
                particle.Size = (float)random.NextDouble() + 4;
                particle.Rotation = 0;

                particle.DeltaSize = (float)random.NextDouble() * 2.2f;
                particle.DeltaColor = new Vector4(-.1f, -.1f, -.1f, 0);
                particle.DeltaEnergy = -.5f;
                particle.DeltaRotation = 0;
            };
            return new CircularEmitter(Position, OuterRadius, InnerRadius, Up, Speed, SpeedVariation, Init) { SpawnsPerSecond = particlePerSecond };

        }


        #endregion

        /// <summary>
        /// The emitter point sits 3 units up the Z axis rather than at the origin, so the effect
        /// starts above its anchor.
        /// </summary>
        public static ParticleEmitter PlayerIsHit(int particlePerSecond)
        {
            Vector3 Position = new Vector3(0, 0, 3);
            Vector3 Up = new Vector3(0, 0, 1);
            float MinSpeed = .3f;
            float MaxSpeed = 4;
            float SpeedVariation = 2;

            InitEmitDelegate Init = delegate(ref Particle particle, ref Random random)
            {
                particle.Color = Color.White;
                // All draws here use Arena.Random. Energy is in [0.2, 1.2), size in [0, 1) and
                // rotation in [0.2, 1.2).
                particle.Energy = (float)Arena.Random.NextDouble() + .2f;
                particle.Mass = 1;
                particle.Size = (float)Arena.Random.NextDouble();
                particle.Rotation = (float)Arena.Random.NextDouble() + .2f;

                particle.DeltaColor = new Vector4(-.1f, -.1f, -.1f, 0);
                particle.DeltaEnergy = -((float)Arena.Random.NextDouble() + 1);
                // -(NextDouble + 0.05) gives a delta in (-1.05, -0.05]. That is always negative,
                // so unlike most effects in this class these particles shrink instead of grow.
                particle.DeltaSize = -((float)Arena.Random.NextDouble() + .05f);
                particle.DeltaRotation = (float)Arena.Random.NextDouble() + .2f;
            };
            return new PointEmitter(Position, Up, MinSpeed, MaxSpeed, SpeedVariation, Init) { SpawnsPerSecond = particlePerSecond }; 
        }

        /// <summary>
        /// Light-blue sparkles on a caller-sized ring, moving at speed 10 ± 4. SpawnsPerSecond is
        /// fixed at 0 whatever the caller wants.
        /// </summary>
        public static ParticleEmitter PlayerPickingUpCrystal(float outerRadius, float innerRadius)
        {
            Vector3 Position = new Vector3(0, 0, 0);
            float OuterRadius = outerRadius;
            float InnerRadius = innerRadius;
            Vector3 Up = new Vector3(0, 0, 1);
            float Speed = 10;
            float SpeedVariation = 4;

            InitEmitDelegate Init = delegate(ref Particle particle, ref Random random)
            {
                particle.Color = Color.LightBlue;
                particle.Energy = (float)Arena.Random.NextDouble() + .2f;
                particle.Mass = 1;
                particle.Size = (float)Arena.Random.NextDouble() + .2f;
                particle.Rotation = (float)Arena.Random.NextDouble() + .2f;

                particle.DeltaColor = new Vector4(-.1f, -.1f, -.1f, 0);
                // Delta in (-1.45, -0.45], and the size delta on the next line is in (-1.05,
                // -0.05], so the sparkles both fade and shrink.
                particle.DeltaEnergy = -((float)Arena.Random.NextDouble() + .45f);
                particle.DeltaSize = -((float)Arena.Random.NextDouble() + .05f);
                particle.DeltaRotation = (float)Arena.Random.NextDouble() + .2f;
            };
            return new CircularEmitter(Position, OuterRadius, InnerRadius, Up, Speed, SpeedVariation, Init) { SpawnsPerSecond = 0 };
        }

        /// <summary>
        /// Identical to PlayerPickingUpCrystal except the particle color is (255, 48, 0).
        /// </summary>
        public static ParticleEmitter PlayerPickingUpHealth(float outerRadius, float innerRadius)
        {
            Vector3 Position = new Vector3(0, 0, 0);
            float OuterRadius = outerRadius;
            float InnerRadius = innerRadius;
            Vector3 Up = new Vector3(0, 0, 1);
            float Speed = 10;
            float SpeedVariation = 4;

            InitEmitDelegate Init = delegate(ref Particle particle, ref Random random)
            {
                particle.Color = new Color(255, 48, 0);
                particle.Energy = (float)Arena.Random.NextDouble() + .2f;
                particle.Mass = 1;
                particle.Size = (float)Arena.Random.NextDouble() + .2f;
                particle.Rotation = (float)Arena.Random.NextDouble() + .2f;

                particle.DeltaColor = new Vector4(-.1f, -.1f, -.1f, 0);
                particle.DeltaEnergy = -((float)Arena.Random.NextDouble() + .45f);
                particle.DeltaSize = -((float)Arena.Random.NextDouble() + .05f);
                particle.DeltaRotation = (float)Arena.Random.NextDouble() + .2f;
            };
            return new CircularEmitter(Position, OuterRadius, InnerRadius, Up, Speed, SpeedVariation, Init) { SpawnsPerSecond = 0 };
        }

        /// <summary>
        /// Steady glow for a crystal. The ring is set to radius 0.5 to 2, with speed exactly 2.5
        /// because the variation is 0. Four particles per second keep a sparse trickle.
        /// </summary>
        public static ParticleEmitter CrystalEmit(float outerRadius, float innerRadius)
        {
            Vector3 Position = new Vector3(0, 0, 0);
            float OuterRadius = 2f;
            float InnerRadius = .5f;
            Vector3 Up = new Vector3(0, 0, 1);
            float Speed = 2.5f;
            float SpeedVariation = 0.0f;

            InitEmitDelegate Init = delegate(ref Particle particle, ref Random random)
            {
                particle.Color = new Color(121, 243, 224, 255);
                particle.Energy = 1;
                particle.Mass = 1;
                particle.Rotation = 0;
                particle.Size = 0.7f;

                particle.DeltaColor = new Vector4(0, 0, 0, 0);
                // Delta in (-0.4, -0.3]. Size delta 0 keeps every particle at 0.7 for its whole
                // life.
                particle.DeltaEnergy = -((float)random.NextDouble() * 0.1f + .3f);
                particle.DeltaRotation = 0;
                particle.DeltaSize = 0;
            };
            return new CircularEmitter(Position, OuterRadius, InnerRadius, Up, Speed, SpeedVariation, Init) { SpawnsPerSecond = 4 };
        }

        /// <summary>
        /// The Up axis points down (0, 0, -1), opposite to the +Z used by most other emitters here.
        /// Speeds are slow (0.9 ± 0.4) and the rate is 20 per second, so this gives a dense, gentle
        /// red stream.
        /// </summary>
        public static ParticleEmitter HealthEmit(float outerRadius, float innerRadius)
        {
            Vector3 Position = new Vector3(0, 0, 0);
            float OuterRadius = outerRadius;
            float InnerRadius = innerRadius;
            Vector3 Up = new Vector3(0, 0, -1);
            float Speed = 0.9f;
            float SpeedVariation = 0.4f;

            InitEmitDelegate Init = delegate(ref Particle particle, ref Random random)
            {
                particle.Color = Color.Red;
                particle.Energy = .7f;
                particle.Mass = 1;
                particle.Rotation = 0;
                particle.Size = 0.7f;

                particle.DeltaColor = new Vector4(0, 0, 0, 0);
                particle.DeltaEnergy = -((float)random.NextDouble() * 0.1f + .3f);
                particle.DeltaRotation = 0;
                particle.DeltaSize = 0;
            };
            return new CircularEmitter(Position, OuterRadius, InnerRadius, Up, Speed, SpeedVariation, Init) { SpawnsPerSecond = 20 };
        }

        #region Drill

        /// <summary>
        /// Orange smoke from a point, aimed along +Y instead of +Z, with speeds from 2 to 8.
        /// </summary>
        public static ParticleEmitter DrillEngineSmoke(int spawnsPerSecond)
        {
            Vector3 Position = new Vector3(0, 0, 0);
            Vector3 Up = new Vector3(0, 1, 0);
            float MinSpeed = 2;
            float MaxSpeed = 8;
            float SpeedVariation = 1;

            InitEmitDelegate Init = delegate(ref Particle particle, ref Random random)
            {
                particle.Color = new Color(255, 133, 0, 255);
                particle.Energy = 1;
                particle.Mass = 1;
                // Start size in [0.8, 1.8) and rotation in [0, 2).
                particle.Size = (float)random.NextDouble() + .8f;
                particle.Rotation = (float)random.NextDouble() * 2;

                // The darkening rate of -0.05 is half the -0.1 used by the other smoke effects.
                particle.DeltaColor = new Vector4(-.05f, -.05f, -.05f, 0);
                // -(NextDouble + 1.5) * 0.3 gives a delta in (-0.75, -0.45].
                particle.DeltaEnergy = -((float)random.NextDouble() + 1.5f) * .3f;
                particle.DeltaSize = (float)random.NextDouble() * 2;
                particle.DeltaRotation = (float)random.NextDouble() * 2;
            };
            return new PointEmitter(Position, Up, MinSpeed, MaxSpeed, SpeedVariation, Init) { SpawnsPerSecond = spawnsPerSecond };
        }

        /// <summary>
        /// The start point is offset 4 units along -Y, and Up also points along -Y, so particles
        /// leave ahead of that offset. The caller's speed becomes the maximum speed, with a fixed
        /// minimum of 0.35.
        /// </summary>
        public static ParticleEmitter Flamer(int spawnsPerSecond, float speed)
        {
            Vector3 Position = new Vector3(0,-4,0);
            Vector3 Up = new Vector3(0, -1, 0);
            float MinSpeed = .35f;
            float MaxSpeed = speed;
            float SpeedVariation = 10;

            InitEmitDelegate Init = delegate(ref Particle particle, ref Random random)
            {
                particle.Color = Color.White;
                particle.Energy = 1;
                particle.Mass = 1;
                particle.Size = 5;
                particle.Rotation = (float)random.NextDouble() * 2;

                particle.DeltaColor = new Vector4(-.1f, -.1f, -.1f, 0);
                // A constant energy drain of -3, the fastest fixed rate in this class, makes each
                // flame particle short-lived.
                particle.DeltaEnergy = -3;
                // 4 * (NextDouble + 0.5) * 0.5 simplifies to 2 * NextDouble + 1, a value in [1,
                // 3). For example, a draw of 0.25 gives 1.5.
                particle.DeltaSize = 4 * ((float)random.NextDouble() + .5f) * .5f;
                particle.DeltaRotation = (float)random.NextDouble() * 2;
            };
            return new PointEmitter(Position, Up, MinSpeed, MaxSpeed, SpeedVariation, Init) { SpawnsPerSecond = spawnsPerSecond };
        }

        /// <summary>
        /// Both color and startSize are captured by the delegate, so every particle from this
        /// emitter uses the values passed in at creation.
        /// </summary>
        public static ParticleEmitter SandDrill(int spawnsPerSecond, Color color, float startSize)
        {
            Vector3 Position = new Vector3(0, 0, 0);
            Vector3 Up = new Vector3(0, 0, 1);
            float MinSpeed = 1;
            float MaxSpeed = 6;
            float SpeedVariation = 2;
            InitEmitDelegate Init = delegate(ref Particle particle, ref Random random)
            {
                particle.Color = color;
                particle.Energy = 1;
                particle.Mass = 1;
                particle.Size = startSize;
                particle.Rotation = (float)random.NextDouble() * 2;

                particle.DeltaColor = new Vector4(-.1f, -.1f, -.1f, 0);
                particle.DeltaEnergy = -.5f;
                // (NextDouble + 0.2) * 0.5 gives growth in [0.1, 0.6).
                particle.DeltaSize = 1 * ((float)random.NextDouble() + .2f) * .5f;
                particle.DeltaRotation = (float)random.NextDouble() * 2;
            };
            return new PointEmitter(Position, Up, MinSpeed, MaxSpeed, SpeedVariation, Init) { SpawnsPerSecond = spawnsPerSecond };
        }

        #endregion

        #region Gun

        /// <summary>
        /// Muzzle flash from a point along +Y, in warm color (255, 231, 157), with speeds from 0.2
        /// to 5.
        /// </summary>
        public static ParticleEmitter GunBlaze(int spawnPerSecond)
        {
            Vector3 Position = new Vector3(0, 0, 0);
            Vector3 Up = new Vector3(0, 1, 0);
            float MinSpeed = 0.2f;
            float MaxSpeed = 5;
            float SpeedVariation = 4;

            InitEmitDelegate Init = delegate(ref Particle particle, ref Random random)
            {
                particle.Color = new Color(255, 231, 157);
                particle.Energy = 0.8f;
                particle.Mass = 1;
                particle.Size = 1;
                particle.Rotation = (float)random.NextDouble() * 2;

                particle.DeltaColor = new Vector4(-.1f, -.1f, -.1f, 0);
                // A fixed delta of -2.5 from a starting energy of 0.8 makes the flash brief.
                // Growth on the next lines falls in [0.1, 0.6).
                particle.DeltaEnergy = -2.5f;
                particle.DeltaSize = 1 * ((float)random.NextDouble() + .2f) * .5f;
                particle.DeltaRotation = (float)random.NextDouble() * 2;
            };
            return new PointEmitter(Position, Up, MinSpeed, MaxSpeed, SpeedVariation, Init) { SpawnsPerSecond = spawnPerSecond };
        }

        #endregion

        #region Particle FX

        /// <summary>
        /// Uses the random-direction shape, which takes no Up axis. Particles leave the origin at
        /// speed 7 with variation 2.
        /// </summary>
        public static ParticleEmitter SandPuff(int spawnPerSecond)
        {
            Vector3 Position = new Vector3(0, 0, 0);
            float MinSpeed = 7;
            float SpeedVariation = 2;

            InitEmitDelegate Init = delegate(ref Particle particle, ref Random random)
            {
                particle.Color = Color.White;
                particle.Energy = 1;
                particle.Mass = 1;
                particle.Rotation = 0;
                // Start size in [2, 3).
                particle.Size = 2 + (float)random.NextDouble();

                particle.DeltaColor = new Vector4(-.15f, -.15f, -.15f, 0);
                particle.DeltaEnergy = -1.3f;
                // NextDouble * 2 - 1 gives spin in [-1, 1), so puffs turn both ways.
                particle.DeltaRotation = (float)random.NextDouble() * 2 - 1;
                // Growth in [15, 25), far larger than the other effects, so each puff swells
                // quickly.
                particle.DeltaSize = (float)random.NextDouble() * 10 + 15;
            };
            return new RandomDirectionEmitter(Position, MinSpeed, SpeedVariation, Init) { SpawnsPerSecond = spawnPerSecond };
        }

        /// <summary>
        /// Large particles, size [9, 12), spawned on the ring between radius 6 and 12.
        /// </summary>
        public static ParticleEmitter StonesFalling(int spawnPerSecond)
        {
            Vector3 Position = new Vector3(0, 0, 0);
            float OuterRadius = 12;
            float InnerRadius = 6;
            Vector3 Up = new Vector3(0, 0, 1);
            float Speed = 2;
            float SpeedVariation = 1;

            InitEmitDelegate Init = delegate(ref Particle particle, ref Random random)
            {
                particle.Color = Color.White;
                particle.Energy = 1;
                particle.Mass = 1;
                particle.Rotation = 0;
                particle.Size = 9 + (float)random.NextDouble() * 3;

                // A darkening rate of -0.4 per channel is the strongest in this class.
                particle.DeltaColor = new Vector4(-.4f, -.4f, -.4f, 0);
                particle.DeltaEnergy = -1.3f;
                particle.DeltaRotation = (float)random.NextDouble() * 2 - 1;
                // Growth in [10, 18), and spin on the line above in [-1, 1).
                particle.DeltaSize = (float)random.NextDouble() * 8 + 10;
            };
            return new CircularEmitter(Position, OuterRadius, InnerRadius, Up, Speed, SpeedVariation, Init) { SpawnsPerSecond = spawnPerSecond };
        }

        /// <summary>
        /// Uses the planar-spread shape with radius 90 and speed variation 20. No spawn rate is
        /// assigned here.
        /// </summary>
        public static ParticleEmitter StonesLanding()
        {
            Vector3 Position = new Vector3(0);
            Vector3 Up = new Vector3(0, 0, 1);
            float Radius = 90;
            float SpeedVariation = 20;

            InitEmitDelegate Init = delegate(ref Particle particle, ref Random random)
            {
                particle.Color = Color.White;
                particle.Energy = 1;
                particle.Mass = 1;
                particle.Rotation = 0;
                particle.Size = 9 + (float)random.NextDouble() * 3;

                // Darkens at half the rate of StonesFalling (-0.2 instead of -0.4), and its -0.8
                // energy delta is also gentler than -1.3.
                particle.DeltaColor = new Vector4(-.2f, -.2f, -.2f, 0);
                particle.DeltaEnergy = -.8f;
                particle.DeltaRotation = (float)random.NextDouble() * 2 - 1;
                particle.DeltaSize = (float)random.NextDouble() * 8 + 10;
            };
            return new PlanarSpreadEmitter(Position, Up, Radius, SpeedVariation, Init);
        }

        #endregion

        #region Grenade

        /// <summary>
        /// Note the argument order: radius becomes the inner radius and outerRadius the outer one,
        /// so passing them swapped inverts the ring. The caller's speed is used with a fixed
        /// variation of 4.
        /// </summary>
        public static ParticleEmitter GrenadeExplosion(int spawnPerSecond, float radius, float outerRadius, float speed)
        {
            Vector3 Position = new Vector3(0, 0, 0);
            float OuterRadius = outerRadius;
            float InnerRadius = radius;
            Vector3 Up = new Vector3(0, 0, 1);
            float Speed = speed;
            float SpeedVariation = 4;

            InitEmitDelegate Init = delegate(ref Particle particle, ref Random random)
            {
                particle.Color = Color.White;
                particle.Energy = 1;
                particle.Mass = 0;
                particle.Rotation = 0;
                particle.Size = 6;

                particle.DeltaColor = new Vector4(0, 0, 0, 0);
                // -(1f / 0.5f) evaluates to -2, so a starting energy of 1 is spent twice as fast
                // as a -1 rate would spend it.
                particle.DeltaEnergy = -(1f/0.5f);
                particle.DeltaRotation = 0;
                // Particles start at size 6 and grow by 5 per step, with mass 0 like the other
                // burst effects.
                particle.DeltaSize = 5;
            };
            return new CircularEmitter(Position, OuterRadius, InnerRadius, Up, Speed, SpeedVariation, Init) { SpawnsPerSecond = spawnPerSecond };
        }

        #endregion
    }
}
