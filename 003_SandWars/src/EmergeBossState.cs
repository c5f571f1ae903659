/*
 * Drives the boss worm's rise out of the sand. OnEnter starts a continuous sand spray and a single
 * smoke burst at the worm's x, y, 2 units above the terrain. Each Update lifts the worm by 30
 * units per unit of time. Once the worm is higher than 30 units below the terrain it becomes
 * active and collidable, and once it is higher than 10 below it is reported as surfaced. The stone
 * attack fires once per visit, and OnExit rearms it and stops the spray.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using SandWars;
using Vault;
using Vector2 = Vault.Vector2;
using Vector3 = Vault.Vector3;



namespace SandWars
{
    public class EmergeBossState : FSMState
    {

        private ParticleSystemPackage ppWormEmerge;
        private ParticleSystemPackage ppWormFirstEmerge;
        
        /// <summary>
        /// Cleared on the first Update and set again in OnExit, so StoneAttack runs once per entry.
        /// </summary>
        private bool throwStonesOnce = true;

        public EmergeBossState(AiEnemy Actor) : base(Actor)
        {
            this.ppWormEmerge = new ParticleSystemPackage
            {
                ParticleData = new ParticleData(60),
                ParticleEmitter = FindEmitter.WormSandEmerge(40, 2f, 8),
                ParticleTexture = Arena.Content.Load<Texture2D>("ParticleTexture\\SandParticleSmall"),
            };

            this.ppWormFirstEmerge = new ParticleSystemPackage
            {
                ParticleData = new ParticleData(20),
                ParticleEmitter = FindEmitter.SandPuff(20),
                ParticleTexture = Arena.Content.Load<Texture2D>("ParticleTexture\\Smoke"),
            };
        }

        public override void OnEnter()
        {
            Vector3 p = Actor.Position();
            // Effects are placed on the terrain surface at the worm's column, not at the worm's
            // buried height.
            float height = Arena.Heightmap[p.x, p.y] + 2f;

            this.ppWormEmerge.ParticleEmitter.Transform = Matrix.CreateTranslation(p.x, p.y, height);
            this.ppWormEmerge.ParticleEmitter.Emit();
            Arena.ParticleSystemManager.Play(this.ppWormEmerge, ParticleSystemID.GravitySystem);
            this.ppWormFirstEmerge.ParticleEmitter.Transform = Matrix.CreateTranslation(p.x, p.y, height);
            this.ppWormFirstEmerge.ParticleEmitter.BurstEmit(20);
            Arena.ParticleSystemManager.Play(this.ppWormFirstEmerge,
                ParticleSystemID.GrenadeExplosion_SmokePlanarSpread);
        }

        public override void Update(float deltaTime)
        {
            Worm w = (Worm)Actor;
            if (this.throwStonesOnce)
            {
                this.throwStonesOnce = false;
                w.StoneAttack();
            }

            Vector3 p = Actor.Position();
            float height = Arena.Heightmap[p.x, p.y] - 10;
            // With terrain at 50, the worm becomes collidable above z 20 and calls
            // Submerged(false) above z 40.
            if (p.z > height - 20)
            {
                Actor.ECondition.Active = true;
                w.ShapePosition = new Vector2(w.Position().x, w.Position().y);
                Actor.ECondition.IsCollidable = true;
                Actor.ECondition.UnderTheSand = false;
                Actor.ECondition.Active = true;
            }
            if (p.z > height)
            {
                if (Actor is SubmergableEnemy)
                    ((SubmergableEnemy)Actor).Submerged(false);
            }
            // The rise continues on every Update with no upper stop here; for example, deltaTime
            // 0.5 lifts the worm 15 units.
            Actor.Position(new Vector3(p.x, p.y, p.z + 30 * deltaTime));
        }

        public override void OnExit()
        {
            this.throwStonesOnce = true;
            // Only the continuous spray is stopped; the smoke was a one-time burst.
            this.ppWormEmerge.ParticleEmitter.EndEmit();
        }
    }
}
