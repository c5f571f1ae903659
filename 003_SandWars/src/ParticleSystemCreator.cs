/*
 * Builds preconfigured ParticleSystem instances for the game's visual effects through public
 * static factory methods that all follow the same sequence. A factory picks an emitter shape
 * (point, rectangular, circular or planar), fills it with position, direction and speed or radius
 * values plus a spawn rate, then creates a new ParticleSystem and adds modifiers to it before
 * returning it. Each factory pairs with one private Init method, wrapped once in an
 * InitEmitDelegate kept in a static field and handed to the emitter constructor. That Init method
 * sets a new particle's starting color, energy, mass, size and rotation and their Delta
 * counterparts, drawing any random parts from the Random passed by reference. The class holds no
 * other state, so the factories may be called in any order, and every call returns a fresh system.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace SandWars
{
	public static class ParticleSystemCreator
	{
        /// <summary>
        /// Each of these delegate fields caches the wrapper around one Init method below. A factory
        /// fills its field on the first call, when the field is null, and reuses the same delegate
        /// instance on later calls, so repeated factory calls don't allocate a new delegate each
        /// time.
        /// </summary>
        private static InitEmitDelegate dustflyDriveInit;

        private static InitEmitDelegate flameInit;

        private static InitEmitDelegate enemyWalkInit;

        private static InitEmitDelegate explosionPlayerInit;

        private static InitEmitDelegate enemyHitInit;

        private static InitEmitDelegate poisonExplosionInit;

        private static InitEmitDelegate explosionSmokePlanarInit;

        private static InitEmitDelegate fireInit;

        private static InitEmitDelegate explosionSmokeInit;

        private static InitEmitDelegate poisonBlobInit;

        private static InitEmitDelegate cashPickupInit;

        private static InitEmitDelegate healthPickupInit;

        private static InitEmitDelegate sandPuffDrillInit;

        private static InitEmitDelegate dustDevilCircleInit;

        private static InitEmitDelegate dustDevilLayerInit;

        private static InitEmitDelegate dustDevilSandInit;

        private static InitEmitDelegate sandPuffInit;

        private static InitEmitDelegate sandPuffSmokeInit;

        private static InitEmitDelegate sandPuffBossInit;

        private static InitEmitDelegate objectiveSmokeInit;

        private static InitEmitDelegate crystalSparkInit;

		/// <summary>
		/// Uses a rectangular 2 by 2 emitter facing +z, with radius and radiusRange both 0,
		/// spawning 100 per second. The ParticleForce is +15 along z with a second argument of 5,
		/// followed by EnergyToAlpha and ParticleEnergySink.
		/// </summary>
		public static ParticleSystem CreateDustflyDriveParticleSystem()
		{
			Vector3 position = new Vector3(0f, 0f, 0f);
			int width = 2;
			int height = 2;
			Vector3 direction = new Vector3(0f, 0f, 1f);
			float radius = 0f;
			float radiusRange = 0f;
            if (ParticleSystemCreator.dustflyDriveInit == null)
            {
                ParticleSystemCreator.dustflyDriveInit = new InitEmitDelegate(ParticleSystemCreator.InitDustflyDriveParticle);
            }
			RectangularEmitter rectangularEmitter = new RectangularEmitter(position, width, height, direction, radius, radiusRange, ParticleSystemCreator.dustflyDriveInit);
			ParticleSystem particleSystem = new ParticleSystem();
			rectangularEmitter.SpawnsPerSecond = 100f;
			particleSystem.AddModifier(new ParticleForce(new Vector3(0f, 0f, 15f), 5f));
			particleSystem.AddModifier(new EnergyToAlpha());
			particleSystem.AddModifier(new ParticleEnergySink());
			return particleSystem;
		}

		/// <summary>
		/// The point emitter is offset 4 units down y and aimed along -y; this is one of three
		/// factories whose emitter direction lies on the y axis. Speed 100 with range 25 is the
		/// fastest launch in the class, and 400 spawns per second ties for the top rate. No
		/// ParticleForce is added.
		/// </summary>
		public static ParticleSystem CreateFlameParticleSystem()
		{
			Vector3 position = new Vector3(0f, -4f, 0f);
			Vector3 direction = new Vector3(0f, -1f, 0f);
			float spread = 0.35f;
			float speed = 100f;
			float speedRange = 25f;
            if (ParticleSystemCreator.flameInit == null)
            {
                ParticleSystemCreator.flameInit = new InitEmitDelegate(ParticleSystemCreator.InitFlameParticle);
            }
			PointEmitter pointEmitter = new PointEmitter(position, direction, spread, speed, speedRange, ParticleSystemCreator.flameInit);
			ParticleSystem particleSystem = new ParticleSystem();
			pointEmitter.SpawnsPerSecond = 400f;
			particleSystem.AddModifier(new EnergyToAlpha());
			particleSystem.AddModifier(new ParticleEnergySink());
			return particleSystem;
		}

		public static ParticleSystem CreateEnemyWalkParticleSystem()
		{
			Vector3 position = new Vector3(0f, 0f, 0f);
			int width = 1;
			int height = 1;
			Vector3 direction = new Vector3(0f, 0f, 1f);
			float radius = 1f;
			float radiusRange = 1f;
            if (ParticleSystemCreator.enemyWalkInit == null)
            {
                ParticleSystemCreator.enemyWalkInit = new InitEmitDelegate(ParticleSystemCreator.InitEnemyWalkParticle);
            }
			RectangularEmitter rectangularEmitter = new RectangularEmitter(position, width, height, direction, radius, radiusRange, ParticleSystemCreator.enemyWalkInit);
			rectangularEmitter.SpawnsPerSecond = 20f;
			ParticleSystem particleSystem = new ParticleSystem();
			particleSystem.AddModifier(new ParticleForce(new Vector3(0f, 0f, 4f), 1f));
			particleSystem.AddModifier(new EnergyToAlpha());
			particleSystem.AddModifier(new ParticleEnergySink());
			return particleSystem;
		}

		/// <summary>
		/// The point emitter is aimed along +y with speed 0.5, range 0.5 and 100 spawns per second.
		/// Its ParticleForce, (0, -15, 0) with 5, is the only force in the class set on the y axis,
		/// and it points opposite the emitter direction.
		/// </summary>
		public static ParticleSystem CreateExplosionPlayerParticleSystem()
		{
			Vector3 position = new Vector3(0f, 0f, 0f);
			Vector3 direction = new Vector3(0f, 1f, 0f);
			float spread = 0.5f;
			float speed = 0.5f;
			float speedRange = 0.5f;
            if (ParticleSystemCreator.explosionPlayerInit == null)
            {
                ParticleSystemCreator.explosionPlayerInit = new InitEmitDelegate(ParticleSystemCreator.InitExplosionPlayerParticle);
            }
			PointEmitter pointEmitter = new PointEmitter(position, direction, spread, speed, speedRange, ParticleSystemCreator.explosionPlayerInit);
			ParticleSystem particleSystem = new ParticleSystem();
			pointEmitter.SpawnsPerSecond = 100f;
			particleSystem.AddModifier(new ParticleForce(new Vector3(0f, -15f, 0f), 5f));
			particleSystem.AddModifier(new EnergyToAlpha());
			particleSystem.AddModifier(new ParticleEnergySink());
			return particleSystem;
		}

		/// <summary>
		/// The point emitter points along +y with a narrow spread of 0.1, speed 40 and range 1, so
		/// launch speeds vary little relative to their size. The force (0, 0, -190) with 10 is the
		/// strongest in the class, and HeightSink(0) replaces the EnergyToAlpha and
		/// ParticleEnergySink pair used elsewhere.
		/// </summary>
		public static ParticleSystem CreateEnemyHitParticleSystem()
		{
			Vector3 position = new Vector3(0f, 0f, 0f);
			Vector3 direction = new Vector3(0f, 1f, 0f);
			float spread = 0.1f;
			float speed = 40f;
			float speedRange = 1f;
            if (ParticleSystemCreator.enemyHitInit == null)
            {
                ParticleSystemCreator.enemyHitInit = new InitEmitDelegate(ParticleSystemCreator.InitEnemyHitParticle);
            }
			PointEmitter pointEmitter = new PointEmitter(position, direction, spread, speed, speedRange, ParticleSystemCreator.enemyHitInit);
			ParticleSystem particleSystem = new ParticleSystem();
			pointEmitter.SpawnsPerSecond = 15f;
			particleSystem.AddModifier(new ParticleForce(new Vector3(0f, 0f, -190f), 10f));
			particleSystem.AddModifier(new HeightSink(0f));
			return particleSystem;
		}

		/// <summary>
		/// The point emitter points along +z with a wide spread of 0.8, speed 8, range 4 and 100
		/// spawns per second, plus a -4 z force with 5. Its Init method is one of only two here
		/// that start from a non-white color.
		/// </summary>
		public static ParticleSystem CreatePoisonExplosion()
		{
			Vector3 position = new Vector3(0f, 0f, 0f);
			Vector3 direction = new Vector3(0f, 0f, 1f);
			float spread = 0.8f;
			float speed = 8f;
			float speedRange = 4f;
            if (ParticleSystemCreator.poisonExplosionInit == null)
            {
                ParticleSystemCreator.poisonExplosionInit = new InitEmitDelegate(ParticleSystemCreator.InitPoisonExplosionParticle);
            }
			PointEmitter pointEmitter = new PointEmitter(position, direction, spread, speed, speedRange, ParticleSystemCreator.poisonExplosionInit);
			ParticleSystem particleSystem = new ParticleSystem();
			pointEmitter.SpawnsPerSecond = 100f;
			particleSystem.AddModifier(new ParticleForce(new Vector3(0f, 0f, -4f), 5f));
			particleSystem.AddModifier(new EnergyToAlpha());
			particleSystem.AddModifier(new ParticleEnergySink());
			return particleSystem;
		}

		/// <summary>
		/// This is the only PlanarSpreadEmitter factory. It takes a plane normal along +z instead
		/// of a direction and spread, with speed 12, range 2.5 and 120 spawns per second, plus a
		/// small +2 z force with 5.
		/// </summary>
		public static ParticleSystem CreateExplosionSmokePlanar()
		{
			Vector3 position = new Vector3(0f, 0f, 0f);
			Vector3 normal = new Vector3(0f, 0f, 1f);
			float speed = 12f;
			float speedRange = 2.5f;
            if (ParticleSystemCreator.explosionSmokePlanarInit == null)
            {
                ParticleSystemCreator.explosionSmokePlanarInit = new InitEmitDelegate(ParticleSystemCreator.InitExplosionSmokePlanarParticle);
            }
			PlanarSpreadEmitter planarSpreadEmitter = new PlanarSpreadEmitter(position, normal, speed, speedRange, ParticleSystemCreator.explosionSmokePlanarInit);
			ParticleSystem particleSystem = new ParticleSystem();
			planarSpreadEmitter.SpawnsPerSecond = 120f;
			particleSystem.AddModifier(new ParticleForce(new Vector3(0f, 0f, 2f), 5f));
			particleSystem.AddModifier(new EnergyToAlpha());
			particleSystem.AddModifier(new ParticleEnergySink());
			return particleSystem;
		}

		/// <summary>
		/// The point emitter points along +z with spread 1, speed 10, range 4 and 50 spawns per
		/// second. Like the flame, explosion smoke and crystal spark setups, it adds no
		/// ParticleForce.
		/// </summary>
		public static ParticleSystem CreateFireSystem()
		{
			Vector3 position = new Vector3(0f, 0f, 0f);
			Vector3 direction = new Vector3(0f, 0f, 1f);
			float spread = 1f;
			float speed = 10f;
			float speedRange = 4f;
            if (ParticleSystemCreator.fireInit == null)
            {
                ParticleSystemCreator.fireInit = new InitEmitDelegate(ParticleSystemCreator.InitFireParticle);
            }
			PointEmitter pointEmitter = new PointEmitter(position, direction, spread, speed, speedRange, ParticleSystemCreator.fireInit);
			ParticleSystem particleSystem = new ParticleSystem();
			pointEmitter.SpawnsPerSecond = 50f;
			particleSystem.AddModifier(new EnergyToAlpha());
			particleSystem.AddModifier(new ParticleEnergySink());
			return particleSystem;
		}

		/// <summary>
		/// A slow point emitter along +z, with speed 2.5, range 0.5 and spread 0.8, at 120 spawns
		/// per second and with no force.
		/// </summary>
		public static ParticleSystem CreateExplosionSmoke()
		{
			Vector3 position = new Vector3(0f, 0f, 0f);
			Vector3 direction = new Vector3(0f, 0f, 1f);
			float spread = 0.8f;
			float speed = 2.5f;
			float speedRange = 0.5f;
            if (ParticleSystemCreator.explosionSmokeInit == null)
            {
                ParticleSystemCreator.explosionSmokeInit = new InitEmitDelegate(ParticleSystemCreator.InitExplosionSmokeParticle);
            }
			PointEmitter pointEmitter = new PointEmitter(position, direction, spread, speed, speedRange, ParticleSystemCreator.explosionSmokeInit);
			ParticleSystem particleSystem = new ParticleSystem();
			pointEmitter.SpawnsPerSecond = 120f;
			particleSystem.AddModifier(new EnergyToAlpha());
			particleSystem.AddModifier(new ParticleEnergySink());
			return particleSystem;
		}

		/// <summary>
		/// This is the only point emitter aimed along +x. It also adds EnergyToAlpha before its
		/// ParticleForce, whereas every other factory that has both adds the force first.
		/// </summary>
		public static ParticleSystem CreatePoisonBlob()
		{
			Vector3 position = new Vector3(0f, 0f, 0f);
			Vector3 direction = new Vector3(1f, 0f, 0f);
			float spread = 0.8f;
			float speed = 5.5f;
			float speedRange = 0.5f;
            if (ParticleSystemCreator.poisonBlobInit == null)
            {
                ParticleSystemCreator.poisonBlobInit = new InitEmitDelegate(ParticleSystemCreator.InitPoisonBlobParticle);
            }
			PointEmitter pointEmitter = new PointEmitter(position, direction, spread, speed, speedRange, ParticleSystemCreator.poisonBlobInit);
			ParticleSystem particleSystem = new ParticleSystem();
			pointEmitter.SpawnsPerSecond = 150f;
			particleSystem.AddModifier(new EnergyToAlpha());
			particleSystem.AddModifier(new ParticleForce(new Vector3(0f, 0f, -4f), 5f));
			particleSystem.AddModifier(new ParticleEnergySink());
			return particleSystem;
		}

		/// <summary>
		/// Every parameter matches CreateHealthPickupSystem, and the two Init methods set the same
		/// values. Only the delegate field differs, so editing one effect's Init method leaves the
		/// other unchanged.
		/// </summary>
		public static ParticleSystem CreateCashPickupSystem()
		{
			Vector3 position = new Vector3(0f, 0f, 0f);
			Vector3 direction = new Vector3(0f, 0f, 1f);
			float spread = 0.9f;
			float speed = 4.5f;
			float speedRange = 1.5f;
            if (ParticleSystemCreator.cashPickupInit == null)
            {
                ParticleSystemCreator.cashPickupInit = new InitEmitDelegate(ParticleSystemCreator.InitCashPickupParticle);
            }
			PointEmitter pointEmitter = new PointEmitter(position, direction, spread, speed, speedRange, ParticleSystemCreator.cashPickupInit);
			ParticleSystem particleSystem = new ParticleSystem();
			pointEmitter.SpawnsPerSecond = 150f;
			particleSystem.AddModifier(new ParticleForce(new Vector3(0f, 0f, 4f), 2f));
			particleSystem.AddModifier(new EnergyToAlpha());
			particleSystem.AddModifier(new ParticleEnergySink());
			return particleSystem;
		}

		/// <summary>
		/// Mirrors CreateCashPickupSystem: a point emitter along +z with spread 0.9, speed 4.5,
		/// range 1.5 and 150 spawns per second, plus a +4 z force with 2.
		/// </summary>
		public static ParticleSystem CreateHealthPickupSystem()
		{
			Vector3 position = new Vector3(0f, 0f, 0f);
			Vector3 direction = new Vector3(0f, 0f, 1f);
			float spread = 0.9f;
			float speed = 4.5f;
			float speedRange = 1.5f;
            if (ParticleSystemCreator.healthPickupInit == null)
            {
                ParticleSystemCreator.healthPickupInit = new InitEmitDelegate(ParticleSystemCreator.InitHealthPickupParticle);
            }
			PointEmitter pointEmitter = new PointEmitter(position, direction, spread, speed, speedRange, ParticleSystemCreator.healthPickupInit);
			ParticleSystem particleSystem = new ParticleSystem();
			pointEmitter.SpawnsPerSecond = 150f;
			particleSystem.AddModifier(new ParticleForce(new Vector3(0f, 0f, 4f), 2f));
			particleSystem.AddModifier(new EnergyToAlpha());
			particleSystem.AddModifier(new ParticleEnergySink());
			return particleSystem;
		}

		/// <summary>
		/// A rectangular 2 by 2 emitter along +z with radius 4 and range 1 at 150 spawns per
		/// second. It uses the same -5 z force and modifiers as CreateSandPuff, which differs only
		/// in a 1 by 1 rectangle, radius 2 with range 0.5, and its Init method.
		/// </summary>
		public static ParticleSystem CreateSandPuffDrill()
		{
			Vector3 position = new Vector3(0f, 0f, 0f);
			int width = 2;
			int height = 2;
			Vector3 direction = new Vector3(0f, 0f, 1f);
			float radius = 4f;
			float radiusRange = 1f;
            if (ParticleSystemCreator.sandPuffDrillInit == null)
            {
                ParticleSystemCreator.sandPuffDrillInit = new InitEmitDelegate(ParticleSystemCreator.InitSandPuffDrillParticle);
            }
			RectangularEmitter rectangularEmitter = new RectangularEmitter(position, width, height, direction, radius, radiusRange, ParticleSystemCreator.sandPuffDrillInit);
			ParticleSystem particleSystem = new ParticleSystem();
			rectangularEmitter.SpawnsPerSecond = 150f;
			particleSystem.AddModifier(new ParticleForce(new Vector3(0f, 0f, -5f), 5f));
			particleSystem.AddModifier(new EnergyToAlpha());
			particleSystem.AddModifier(new ParticleEnergySink());
			return particleSystem;
		}

		/// <summary>
		/// The bounds argument becomes the circle radius with radiusRange 0, while
		/// CreateDustDevilLayer passes bounds for both. Apart from that, the spawn rate (300 here,
		/// 400 there) and the delegate, the two setups match, and both end with HeightSink(0)
		/// rather than ParticleEnergySink. Bounds is not checked, so zero or negative values reach
		/// the CircularEmitter as given.
		/// </summary>
		public static ParticleSystem CreateDustDevilCircle(float bounds)
		{
			Vector3 position = new Vector3(0f, 0f, 0f);
			float radius = bounds;
			float radiusRange = 0f;
			Vector3 direction = new Vector3(0f, 0f, -1f);
			float speed = 1.5f;
			float speedRange = 2f;
            if (ParticleSystemCreator.dustDevilCircleInit == null)
            {
                ParticleSystemCreator.dustDevilCircleInit = new InitEmitDelegate(ParticleSystemCreator.InitDustDevilCircleParticle);
            }
			CircularEmitter circularEmitter = new CircularEmitter(position, radius, radiusRange, direction, speed, speedRange, ParticleSystemCreator.dustDevilCircleInit);
			ParticleSystem particleSystem = new ParticleSystem();
			circularEmitter.SpawnsPerSecond = 300f;
			particleSystem.AddModifier(new ParticleForce(new Vector3(0f, 0f, -2f), 2f));
			particleSystem.AddModifier(new EnergyToAlpha());
			particleSystem.AddModifier(new HeightSink(0f));
			return particleSystem;
		}

		/// <summary>
		/// Radius and radiusRange both equal bounds; for example, bounds 3 passes 3 and 3 to
		/// CircularEmitter. The emitter direction is -z at speed 1.5 with range 2, plus a -2 z
		/// force with 2.
		/// </summary>
		public static ParticleSystem CreateDustDevilLayer(float bounds)
		{
			Vector3 position = new Vector3(0f, 0f, 0f);
			float radius = bounds;
			float radiusRange = bounds;
			Vector3 direction = new Vector3(0f, 0f, -1f);
			float speed = 1.5f;
			float speedRange = 2f;
            if (ParticleSystemCreator.dustDevilLayerInit == null)
            {
                ParticleSystemCreator.dustDevilLayerInit = new InitEmitDelegate(ParticleSystemCreator.InitDustDevilLayerParticle);
            }
			CircularEmitter circularEmitter = new CircularEmitter(position, radius, radiusRange, direction, speed, speedRange, ParticleSystemCreator.dustDevilLayerInit);
			ParticleSystem particleSystem = new ParticleSystem();
			circularEmitter.SpawnsPerSecond = 400f;
			particleSystem.AddModifier(new ParticleForce(new Vector3(0f, 0f, -2f), 2f));
			particleSystem.AddModifier(new EnergyToAlpha());
			particleSystem.AddModifier(new HeightSink(0f));
			return particleSystem;
		}

        /// <summary>
        /// The point emitter points along -z with spread 1, speed 0.4 and range 2.2, a range larger
        /// than the base speed, at 400 spawns per second. This is the only factory that adds both
        /// HeightSink(0) and ParticleEnergySink. Its ParticleForce passes 0 as the second argument,
        /// as CreateSandPuffBoss also does.
        /// </summary>
        public static ParticleSystem CreateDustDevilSand()
        {
            Vector3 position = new Vector3(0f, 0f, 0f);
            Vector3 direction = new Vector3(0f, 0f, -1f);
            float spread = 1f;
            float speed = 0.4f;
            float speedRange = 2.2f;
            if (ParticleSystemCreator.dustDevilSandInit == null)
            {
                ParticleSystemCreator.dustDevilSandInit = new InitEmitDelegate(ParticleSystemCreator.InitDustDevilSandParticle);
            }
            PointEmitter pointEmitter = new PointEmitter(position, direction, spread, speed, speedRange, ParticleSystemCreator.dustDevilSandInit);
            ParticleSystem particleSystem = new ParticleSystem();
            pointEmitter.SpawnsPerSecond = 400f;
            particleSystem.AddModifier(new ParticleForce(new Vector3(0f, 0f, -3f), 0f));
            particleSystem.AddModifier(new EnergyToAlpha());
            particleSystem.AddModifier(new HeightSink(0f));
            particleSystem.AddModifier(new ParticleEnergySink());
            return particleSystem;
        }

		/// <summary>
		/// The 1 by 1 counterpart of CreateSandPuffDrill, sharing its 150 spawn rate, -5 z force
		/// and modifier order.
		/// </summary>
		public static ParticleSystem CreateSandPuff()
		{
			Vector3 position = new Vector3(0f, 0f, 0f);
			int width = 1;
			int height = 1;
			Vector3 direction = new Vector3(0f, 0f, 1f);
			float radius = 2f;
			float radiusRange = 0.5f;
            if (ParticleSystemCreator.sandPuffInit == null)
            {
                ParticleSystemCreator.sandPuffInit = new InitEmitDelegate(ParticleSystemCreator.InitSandPuffParticle);
            }
			RectangularEmitter rectangularEmitter = new RectangularEmitter(position, width, height, direction, radius, radiusRange, ParticleSystemCreator.sandPuffInit);
			ParticleSystem particleSystem = new ParticleSystem();
			rectangularEmitter.SpawnsPerSecond = 150f;
			particleSystem.AddModifier(new ParticleForce(new Vector3(0f, 0f, -5f), 5f));
			particleSystem.AddModifier(new EnergyToAlpha());
			particleSystem.AddModifier(new ParticleEnergySink());
			return particleSystem;
		}

		/// <summary>
		/// The point emitter points along +z with spread 0.8, speed 8, range 1.5 and only 50 spawns
		/// per second. Its force is +4 along z with 2, where the other sand puff setups push along
		/// -z.
		/// </summary>
		public static ParticleSystem CreateSandPuffSmoke()
		{
			Vector3 position = new Vector3(0f, 0f, 0f);
			Vector3 direction = new Vector3(0f, 0f, 1f);
			float spread = 0.8f;
			float speed = 8f;
			float speedRange = 1.5f;
            if (ParticleSystemCreator.sandPuffSmokeInit == null)
            {
                ParticleSystemCreator.sandPuffSmokeInit = new InitEmitDelegate(ParticleSystemCreator.InitSandPuffSmokeParticle);
            }
			PointEmitter pointEmitter = new PointEmitter(position, direction, spread, speed, speedRange, ParticleSystemCreator.sandPuffSmokeInit);
			ParticleSystem particleSystem = new ParticleSystem();
			pointEmitter.SpawnsPerSecond = 50f;
			particleSystem.AddModifier(new ParticleForce(new Vector3(0f, 0f, 4f), 2f));
			particleSystem.AddModifier(new EnergyToAlpha());
			particleSystem.AddModifier(new ParticleEnergySink());
			return particleSystem;
		}

		/// <summary>
		/// The point emitter points along +z with spread 1, speed 17.5, range 4.5 and 150 spawns
		/// per second. Its -32 z force is the second strongest in the class after the enemy hit's
		/// -190, and its second argument is 0.
		/// </summary>
		public static ParticleSystem CreateSandPuffBoss()
		{
			Vector3 position = new Vector3(0f, 0f, 0f);
			Vector3 direction = new Vector3(0f, 0f, 1f);
			float spread = 1f;
			float speed = 17.5f;
			float speedRange = 4.5f;
            if (ParticleSystemCreator.sandPuffBossInit == null)
            {
                ParticleSystemCreator.sandPuffBossInit = new InitEmitDelegate(ParticleSystemCreator.InitSandPuffBossParticle);
            }
			PointEmitter pointEmitter = new PointEmitter(position, direction, spread, speed, speedRange, ParticleSystemCreator.sandPuffBossInit);
			ParticleSystem particleSystem = new ParticleSystem();
			pointEmitter.SpawnsPerSecond = 150f;
			particleSystem.AddModifier(new ParticleForce(new Vector3(0f, 0f, -32f), 0f));
			particleSystem.AddModifier(new EnergyToAlpha());
			particleSystem.AddModifier(new ParticleEnergySink());
			return particleSystem;
		}

		/// <summary>
		/// This is the only non-square rectangle, 3 wide and 2 high, and it is aimed along +x with
		/// radius 4.5 and range 1.5. It spawns 200 per second with a -3 z force of 1.
		/// </summary>
		public static ParticleSystem CreateObjectiveSmoke()
		{
			Vector3 position = new Vector3(0f, 0f, 0f);
			int width = 3;
			int height = 2;
			Vector3 direction = new Vector3(1f, 0f, 0f);
			float radius = 4.5f;
			float radiusRange = 1.5f;
            if (ParticleSystemCreator.objectiveSmokeInit == null)
            {
                ParticleSystemCreator.objectiveSmokeInit = new InitEmitDelegate(ParticleSystemCreator.InitObjectiveSmokeParticle);
            }
			RectangularEmitter rectangularEmitter = new RectangularEmitter(position, width, height, direction, radius, radiusRange, ParticleSystemCreator.objectiveSmokeInit);
			ParticleSystem particleSystem = new ParticleSystem();
			rectangularEmitter.SpawnsPerSecond = 200f;
			particleSystem.AddModifier(new ParticleForce(new Vector3(0f, 0f, -3f), 1f));
			particleSystem.AddModifier(new EnergyToAlpha());
			particleSystem.AddModifier(new ParticleEnergySink());
			return particleSystem;
		}

        /// <summary>
        /// This has the lowest spawn rate in the class, 4 per second, with radius 5, radiusRange 0
        /// and no force. The emitter is typed as the base ParticleEmitter, which is enough to set
        /// SpawnsPerSecond.
        /// </summary>
        public static ParticleSystem CreateCrystalSparkParticleSystem()
        {
            Vector3 position = new Vector3(0f, 0f, 0f);
            int width = 2;
            int height = 2;
            Vector3 direction = new Vector3(0f, 0f, 1f);
            float radius = 5f;
            float radiusRange = 0f;
            if (ParticleSystemCreator.crystalSparkInit == null)
            {
                ParticleSystemCreator.crystalSparkInit = new InitEmitDelegate(ParticleSystemCreator.InitCrystalSparkParticle);
            }
            ParticleEmitter particleEmitter = new RectangularEmitter(position, width, height, direction, radius, radiusRange, ParticleSystemCreator.crystalSparkInit);
            particleEmitter.SpawnsPerSecond = 4f;
            ParticleSystem particleSystem = new ParticleSystem();
            particleSystem.AddModifier(new EnergyToAlpha());
            particleSystem.AddModifier(new ParticleEnergySink());
            return particleSystem;
        }

        /// <summary>
        /// Every Init method matches the InitEmitDelegate signature and writes all nine of these
        /// fields, so none of them keeps a value the particle held before. With NextDouble in [0,
        /// 1), Size lands in [0, 3), Rotation in [0, 3.14), DeltaSize in [3, 6), DeltaRotation in
        /// [-0.5, 0) and DeltaEnergy in (-1, -0.5].
        /// </summary>
        private static void InitDustflyDriveParticle(ref Particle particle, ref Random random)
		{
			particle.Color = Color.White;
			particle.Energy = 1f;
			particle.Mass = 1f;
			particle.Size = (float)random.NextDouble() * 3f;
			particle.Rotation = (float)random.NextDouble() * 3.14f;
			particle.DeltaColor = new Vector4(-0.1f, -0.1f, -0.1f, 0f);
			particle.DeltaEnergy = -((float)random.NextDouble() * 0.5f + 0.5f);
			particle.DeltaSize = ((float)random.NextDouble() + 1f) * 3f;
			particle.DeltaRotation = (float)random.NextDouble() * 0.5f - 0.5f;
		}

		/// <summary>
		/// Only DeltaEnergy is fixed, at -4, four times the starting energy of 1. DeltaSize is 4 ×
		/// (r + 0.5) × 0.5, spanning [1, 3); for example, r = 0.25 gives 1.5. Rotation and
		/// DeltaRotation each span [0, 2), drawn separately.
		/// </summary>
		private static void InitFlameParticle(ref Particle particle, ref Random random)
		{
			particle.Color = Color.White;
			particle.Energy = 1f;
			particle.Mass = 1f;
			particle.Size = 5f;
			particle.Rotation = (float)random.NextDouble() * 2f;
			particle.DeltaColor = new Vector4(-0.1f, -0.1f, -0.1f, 0f);
			particle.DeltaEnergy = -4f;
			particle.DeltaSize = 4f * ((float)random.NextDouble() + 0.5f) * 0.5f;
			particle.DeltaRotation = (float)random.NextDouble() * 2f;
		}

		/// <summary>
		/// The minus sign applies to the bracketed sum before the 0.5 scale, so r = 0 gives -0.75
		/// and r near 1 gives nearly -1.25. DeltaEnergy therefore lies in (-1.25, -0.75] against a
		/// start of 0.7. Size spans [1, 2), DeltaSize spans [0, 3), and rotation stays at 0.
		/// </summary>
		private static void InitEnemyWalkParticle(ref Particle particle, ref Random random)
		{
			particle.Color = Color.White;
			particle.Energy = 0.7f;
			particle.Mass = 1f;
			particle.Size = (float)random.NextDouble() + 1f;
			particle.Rotation = 0f;
			particle.DeltaSize = (float)random.NextDouble() * 3f;
			particle.DeltaColor = new Vector4(-0.1f, -0.1f, -0.1f, 0f);
			particle.DeltaEnergy = -((float)random.NextDouble() + 1.5f) * 0.5f;
			particle.DeltaRotation = 0f;
		}

		/// <summary>
		/// DeltaEnergy is -(r + 0.5) × 0.5, in (-0.75, -0.25]. DeltaSize is 4 × (r + 1) × 0.5, in
		/// [2, 4); for example, r = 0.5 gives 3. Size starts in [0, 2).
		/// </summary>
		private static void InitExplosionPlayerParticle(ref Particle particle, ref Random random)
		{
			particle.Color = Color.White;
			particle.Energy = 1f;
			particle.Mass = 1f;
			particle.Size = (float)random.NextDouble() * 2f;
			particle.Rotation = 0f;
			particle.DeltaColor = new Vector4(-0.1f, -0.1f, -0.1f, 0f);
			particle.DeltaEnergy = -((float)random.NextDouble() + 0.5f) * 0.5f;
			particle.DeltaSize = 4f * ((float)random.NextDouble() + 1f) * 0.5f;
			particle.DeltaRotation = 0f;
		}

		/// <summary>
		/// Every value is a constant, so all particles start alike: mass 3, size 0.8, no growth and
		/// DeltaEnergy -3 from a start of 1.
		/// </summary>
		private static void InitEnemyHitParticle(ref Particle particle, ref Random random)
		{
			particle.Color = Color.White;
			particle.Energy = 1f;
			particle.Mass = 3f;
			particle.Size = 0.8f;
			particle.Rotation = 0f;
			particle.DeltaColor = new Vector4(-0.1f, -0.1f, -0.1f, 0f);
			particle.DeltaEnergy = -3f;
			particle.DeltaSize = 0f;
			particle.DeltaRotation = 0f;
		}

		/// <summary>
		/// The particle starts GreenYellow, and DeltaColor lowers red and blue by 0.2 but green by
		/// only 0.1. DeltaEnergy, -(r + 0.5) × 2, lies in (-3, -1], and DeltaSize lies in [0, 0.5).
		/// </summary>
		private static void InitPoisonExplosionParticle(ref Particle particle, ref Random random)
		{
			particle.Color = Color.GreenYellow;
			particle.Energy = 1f;
			particle.Mass = 1f;
			particle.Size = 0.6f;
			particle.Rotation = 0f;
			particle.DeltaColor = new Vector4(-0.2f, -0.1f, -0.2f, 0f);
			particle.DeltaEnergy = -((float)random.NextDouble() + 0.5f) * 2f;
			particle.DeltaSize = (float)random.NextDouble() * 0.5f;
			particle.DeltaRotation = 0f;
		}

		/// <summary>
		/// DeltaEnergy, -(r + 0.5), lies in (-1.5, -0.5], and DeltaSize lies in [0, 4), starting
		/// from a fixed size of 1.
		/// </summary>
		private static void InitExplosionSmokePlanarParticle(ref Particle particle, ref Random random)
		{
			particle.Color = Color.White;
			particle.Energy = 1f;
			particle.Mass = 1f;
			particle.Size = 1f;
			particle.Rotation = 0f;
			particle.DeltaColor = new Vector4(-0.1f, -0.1f, -0.1f, 0f);
			particle.DeltaEnergy = -((float)random.NextDouble() + 0.5f);
			particle.DeltaSize = (float)random.NextDouble() * 4f;
			particle.DeltaRotation = 0f;
		}

		/// <summary>
		/// DeltaEnergy lies in (-3, -1]. DeltaSize and DeltaRotation are each r + 0.5, in [0.5,
		/// 1.5), but come from separate NextDouble calls, so they vary independently.
		/// </summary>
		private static void InitFireParticle(ref Particle particle, ref Random random)
		{
			particle.Color = Color.White;
			particle.Energy = 1f;
			particle.Mass = 1f;
			particle.Size = 3f;
			particle.Rotation = 0f;
			particle.DeltaColor = new Vector4(-0.1f, -0.1f, -0.1f, 0f);
			particle.DeltaEnergy = -((float)random.NextDouble() + 0.5f) * 2f;
			particle.DeltaSize = (float)random.NextDouble() + 0.5f;
			particle.DeltaRotation = (float)random.NextDouble() + 0.5f;
		}

		/// <summary>
		/// The expression -(r + 0.5) × 3 gives DeltaEnergy in (-4.5, -1.5]; for example, r = 0.5
		/// yields -3. DeltaSize spans [0, 2).
		/// </summary>
		private static void InitExplosionSmokeParticle(ref Particle particle, ref Random random)
		{
			particle.Color = Color.White;
			particle.Energy = 1f;
			particle.Mass = 1f;
			particle.Size = 1f;
			particle.Rotation = 0f;
			particle.DeltaColor = new Vector4(-0.1f, -0.1f, -0.1f, 0f);
			particle.DeltaEnergy = -((float)random.NextDouble() + 0.5f) * 3f;
			particle.DeltaSize = (float)random.NextDouble() * 2f;
			particle.DeltaRotation = 0f;
		}

		/// <summary>
		/// Energy starts at 0.7, and DeltaEnergy, -(r + 0.5) × 4, lies in (-6, -2], the largest
		/// possible magnitude among the Init methods. DeltaSize spans [0, 4).
		/// </summary>
		private static void InitPoisonBlobParticle(ref Particle particle, ref Random random)
		{
			particle.Color = Color.White;
			particle.Energy = 0.7f;
			particle.Mass = 1f;
			particle.Size = 0.5f;
			particle.Rotation = 0f;
			particle.DeltaColor = new Vector4(-0.1f, -0.1f, -0.1f, 0f);
			particle.DeltaEnergy = -((float)random.NextDouble() + 0.5f) * 4f;
			particle.DeltaSize = (float)random.NextDouble() * 4f;
			particle.DeltaRotation = 0f;
		}

		/// <summary>
		/// Holds the same values as InitHealthPickupParticle: a tiny starting size of 0.05, energy
		/// 0.5, DeltaEnergy -(r + 0.3) in (-1.3, -0.3] and DeltaSize in [0, 0.5).
		/// </summary>
		private static void InitCashPickupParticle(ref Particle particle, ref Random random)
		{
			particle.Color = Color.White;
			particle.Energy = 0.5f;
			particle.Mass = 1f;
			particle.Size = 0.05f;
			particle.Rotation = 0f;
			particle.DeltaColor = new Vector4(-0.1f, -0.1f, -0.1f, 0f);
			particle.DeltaEnergy = -((float)random.NextDouble() + 0.3f);
			particle.DeltaSize = (float)random.NextDouble() * 0.5f;
			particle.DeltaRotation = 0f;
		}

		/// <summary>
		/// Sets the same values as InitCashPickupParticle, but an edit here reaches only the health
		/// pickup system through its own delegate field.
		/// </summary>
		private static void InitHealthPickupParticle(ref Particle particle, ref Random random)
		{
			particle.Color = Color.White;
			particle.Energy = 0.5f;
			particle.Mass = 1f;
			particle.Size = 0.05f;
			particle.Rotation = 0f;
			particle.DeltaColor = new Vector4(-0.1f, -0.1f, -0.1f, 0f);
			particle.DeltaEnergy = -((float)random.NextDouble() + 0.3f);
			particle.DeltaSize = (float)random.NextDouble() * 0.5f;
			particle.DeltaRotation = 0f;
		}

		/// <summary>
		/// Energy 0.5, mass 3 and size 0.6 are fixed, with DeltaSize 0. Only DeltaRotation is
		/// random, in [0, 3.14), while Rotation starts at 0.
		/// </summary>
		private static void InitSandPuffDrillParticle(ref Particle particle, ref Random random)
		{
			particle.Color = Color.White;
			particle.Energy = 0.5f;
			particle.Mass = 3f;
			particle.Size = 0.6f;
			particle.Rotation = 0f;
			particle.DeltaColor = new Vector4(-0.1f, -0.1f, -0.1f, 0f);
			particle.DeltaEnergy = -0.3f;
			particle.DeltaSize = 0f;
			particle.DeltaRotation = (float)random.NextDouble() * 3.14f;
		}

		/// <summary>
		/// The body is the same as InitDustDevilLayerParticle: energy 0.7 and size 0.6, each with a
		/// constant delta of -0.1. Rotation and DeltaRotation are each drawn from [0, 3.14).
		/// </summary>
		private static void InitDustDevilCircleParticle(ref Particle particle, ref Random random)
		{
			particle.Color = Color.White;
			particle.Energy = 0.7f;
			particle.Mass = 1f;
			particle.Size = 0.6f;
			particle.Rotation = (float)random.NextDouble() * 3.14f;
			particle.DeltaColor = new Vector4(-0.1f, -0.1f, -0.1f, 0f);
			particle.DeltaEnergy = -0.1f;
			particle.DeltaSize = -0.1f;
			particle.DeltaRotation = (float)random.NextDouble() * 3.14f;
		}

		/// <summary>
		/// Identical to InitDustDevilCircleParticle, but reached through its own delegate field.
		/// </summary>
		private static void InitDustDevilLayerParticle(ref Particle particle, ref Random random)
		{
			particle.Color = Color.White;
			particle.Energy = 0.7f;
			particle.Mass = 1f;
			particle.Size = 0.6f;
			particle.Rotation = (float)random.NextDouble() * 3.14f;
			particle.DeltaColor = new Vector4(-0.1f, -0.1f, -0.1f, 0f);
			particle.DeltaEnergy = -0.1f;
			particle.DeltaSize = -0.1f;
			particle.DeltaRotation = (float)random.NextDouble() * 3.14f;
		}

		/// <summary>
		/// DeltaColor is all zero, so unlike most effects the color is given no change. DeltaSize
		/// -0.13 shrinks slightly faster than the dust devil layers' -0.1, and mass is 3.
		/// </summary>
		private static void InitDustDevilSandParticle(ref Particle particle, ref Random random)
		{
			particle.Color = Color.White;
			particle.Energy = 0.8f;
			particle.Mass = 3f;
			particle.Size = 0.6f;
			particle.Rotation = (float)random.NextDouble() * 3.14f;
			particle.DeltaColor = new Vector4(0f, 0f, 0f, 0f);
			particle.DeltaEnergy = -0.1f;
			particle.DeltaSize = -0.13f;
			particle.DeltaRotation = (float)random.NextDouble() * 3.14f;
		}

		/// <summary>
		/// DeltaSize and DeltaRotation are both r × 0.5 - 0.5, in [-0.5, 0), so neither is ever
		/// positive. DeltaEnergy is a constant -1 from a start of 0.5.
		/// </summary>
		private static void InitSandPuffParticle(ref Particle particle, ref Random random)
		{
			particle.Color = Color.White;
			particle.Energy = 0.5f;
			particle.Mass = 3f;
			particle.Size = 0.6f;
			particle.Rotation = (float)random.NextDouble() * 3.14f;
			particle.DeltaColor = new Vector4(-0.1f, -0.1f, -0.1f, 0f);
			particle.DeltaEnergy = -1f;
			particle.DeltaSize = (float)random.NextDouble() * 0.5f - 0.5f;
			particle.DeltaRotation = (float)random.NextDouble() * 0.5f - 0.5f;
		}

		/// <summary>
		/// DeltaSize, r + 2, lies in [2, 3), starting from a size of 1.4. DeltaEnergy is a constant
		/// -0.5 against a start of 0.5.
		/// </summary>
		private static void InitSandPuffSmokeParticle(ref Particle particle, ref Random random)
		{
			particle.Color = Color.White;
			particle.Energy = 0.5f;
			particle.Mass = 1f;
			particle.Size = 1.4f;
			particle.Rotation = (float)random.NextDouble() * 3.14f;
			particle.DeltaColor = new Vector4(-0.1f, -0.1f, -0.1f, 0f);
			particle.DeltaEnergy = -0.5f;
			particle.DeltaSize = (float)random.NextDouble() + 2f;
			particle.DeltaRotation = 0f;
		}

		/// <summary>
		/// DeltaEnergy, -(r + 0.8), lies in (-1.8, -0.8] from a start of 0.8, so r = 0 gives a
		/// delta equal in size to the starting energy. DeltaSize spans [0, 0.5).
		/// </summary>
		private static void InitSandPuffBossParticle(ref Particle particle, ref Random random)
		{
			particle.Color = Color.White;
			particle.Energy = 0.8f;
			particle.Mass = 1f;
			particle.Size = 0.5f;
			particle.Rotation = 0f;
			particle.DeltaColor = new Vector4(-0.1f, -0.1f, -0.1f, 0f);
			particle.DeltaEnergy = -((float)random.NextDouble() + 0.8f);
			particle.DeltaSize = (float)random.NextDouble() * 0.5f;
			particle.DeltaRotation = 0f;
		}

		/// <summary>
		/// At 0.4, this is the lowest starting energy in the class. DeltaEnergy, -(r + 0.1), lies
		/// in (-1.1, -0.1]; for example, r = 0.3 gives -0.4, matching the start. Size starts at
		/// 1.7, and DeltaSize spans [0, 4).
		/// </summary>
		private static void InitObjectiveSmokeParticle(ref Particle particle, ref Random random)
		{
			particle.Color = Color.White;
			particle.Energy = 0.4f;
			particle.Mass = 1f;
			particle.Size = 1.7f;
			particle.Rotation = 0f;
			particle.DeltaColor = new Vector4(-0.1f, -0.1f, -0.1f, 0f);
			particle.DeltaEnergy = -((float)random.NextDouble() + 0.1f);
			particle.DeltaSize = (float)random.NextDouble() * 4f;
			particle.DeltaRotation = 0f;
		}

        /// <summary>
        /// The color comes from explicit RGBA byte values rather than a named color, and a zero
        /// DeltaColor gives it no change. DeltaEnergy, -(r × 0.1 + 0.3), lies in (-0.4, -0.3], the
        /// narrowest random DeltaEnergy range in the class.
        /// </summary>
        private static void InitCrystalSparkParticle(ref Particle particle, ref Random random)
        {
            particle.Color = new Color(121, 243, 224, 255);
            particle.Energy = 1f;
            particle.Mass = 1f;
            particle.Rotation = 0f;
            particle.Size = 0.7f;
            particle.DeltaColor = new Vector4(0f, 0f, 0f, 0f);
            particle.DeltaEnergy = -((float)random.NextDouble() * 0.1f + 0.3f);
            particle.DeltaRotation = 0f;
            particle.DeltaSize = 0f;
        }
	}
}
