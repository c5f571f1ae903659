/*
 * A boss state that sinks the actor into the sand: entering starts a sand particle burst at the
 * actor's spot, each update lowers the actor until it is deep enough below the terrain, and it is
 * then marked submerged and inactive. OnExit leaves the actor non-collidable and flagged as under
 * the sand.
 */
using Vault;
using Vault.Scene;

namespace SandWars
{
    public class SubmergeBossState : FSMState
    {
        private float underGround;
        private ParticleSystemPackage ppSubmergeBoss;

        public SubmergeBossState(AiEnemy actor, float underground)
            : base(actor)
        {
            underGround = underground;
            ppSubmergeBoss = new ParticleSystemPackage()
            {
                ParticleData = new ParticleData(70),
                ParticleEmitter = FindEmitter.WormSandEmerge(40, 2f, 8f),
                ParticleTexture = Arena.Content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>(@"ParticleTexture\SandParticleSmall")
            };
        }

        public override void OnEnter()
        {
            ((SubmergableEnemy)Actor).Submerged(false);

            Vector3 pos = Actor.Position();
            // Particles start 2 units above the ground beneath the actor.
            float zHeight = Arena.Heightmap[pos.x, pos.y] + 2;
            ppSubmergeBoss.ParticleEmitter.Transform = Microsoft.Xna.Framework.Matrix.CreateTranslation(pos.x, pos.y, zHeight);
            ppSubmergeBoss.ParticleEmitter.Emit();
            Arena.ParticleSystemManager.Play(ppSubmergeBoss, ParticleSystemID.GravitySystem);
        }

        public override void Update(float deltaTime)
        {
            Worm tempWorm = (Worm)Actor;
            // Sinking stops underGround units below the terrain, and the actor descends
            // underGround units per second, so with underGround = 4 and ground at 10 it stops
            // under 6, just over a second after leaving ground level.
            float cutoffHeight = Arena.Heightmap[Actor.Position().x, Actor.Position().y] - underGround;

            if (Actor.Position().z < cutoffHeight)
            {
                ((SubmergableEnemy)Actor).Submerged(true);
                Actor.ECondition.Active = false;
                ppSubmergeBoss.ParticleEmitter.EndEmit();
            }
            else
            {
                Actor.Position(new Vector3(Actor.Position().x, Actor.Position().y, Actor.Position().z - underGround * deltaTime));
            }
        }

        public override void OnExit()
        {
            Actor.ECondition.IsCollidable = false;
            Actor.ECondition.UnderTheSand = true;
            ppSubmergeBoss.ParticleEmitter.EndEmit();
        }
    }
}
