/*
 * Makes a submergable enemy sink into the sand and reappear elsewhere. The constructor builds a
 * circular dust emitter. OnEnter plays it at the actor and marks the actor as under the sand and
 * not collidable. Each Update lowers the actor by underGround units per second and deactivates it
 * once it is more than 4 below the ground. When it is more than underGround below, Update picks a
 * target through AiHelp.CalcPosition with 40 and the player, and retries while AllowedSpawn
 * refuses the target. It finally places the actor there at that depth and flags it as submerged.
 */
using System;
using static DalbeNo.Collide;
using Vault;
using Microsoft.Xna.Framework.Graphics;
using Color = Microsoft.Xna.Framework.Color;

namespace SandWars
{
    public class Submerge : FSMState
    {
        public Submerge(SubmergableEnemy Actor, float underground)
            : base((AiEnemy)Actor)
        {
            this.sandBurstTimer = 0.3f;
            this.calculateNewSpawn = true;

            this.underGround = underground;

            // Create the emitter
            Microsoft.Xna.Framework.Vector3 emitter = new Microsoft.Xna.Framework.Vector3(0,0,0);
            float startHeight = 4;
            float startWidth = 0;
            Microsoft.Xna.Framework.Vector3 right = new Microsoft.Xna.Framework.Vector3(0,0,1);
            float velocity = 0;
            float spawn = 0.5f;
            // The init delegate is static and set to ce on the first construction, so every
            // instance shares it.
            if (cd == null) cd = ce;
            CircularEmitter emit = new CircularEmitter(emitter, startHeight, startWidth, right, velocity, spawn, cd);

            ParticleSystemPackage temp = new ParticleSystemPackage();
            temp.ParticleEmitter = emit;
            temp.ParticleData = new ParticleData(30);
            temp.ParticleTexture = Arena.Content.Load<Texture2D>("ParticleTexture\\Smoke2");

            // Store away the particle system package
            this.psPackage = temp;


        }

        private float underGround;

        int circleCounter = 0;
        bool collided = false;

        public override void OnEnter()
        {
            //emit particles
            this.psPackage.ParticleEmitter.Transform = Microsoft.Xna.Framework.Matrix.CreateTranslation(Actor.Position());
            this.psPackage.ParticleEmitter.SpawnsPerSecond = 100;
            this.psPackage.ParticleEmitter.Emit(30);


            Arena.ParticleSystemManager.Play(this.psPackage, ParticleSystemID.SubmergeDigSystem);
            ((SubmergableEnemy)Actor).Submerged(false);
            Actor.ECondition.IsCollidable = false;
            Actor.ECondition.UnderTheSand = true;
            // Entering again forces a new spawn target and restarts the counter passed by ref to
            // AllowedSpawn.
            calculateNewSpawn = true;
            circleCounter = 0;
        }

        public override void OnExit()
        {
        }
        
        private float sandBurstTimer;
        private bool calculateNewSpawn;
        public override void Update(float deltaTime)
        {
            sandBurstTimer -= deltaTime;

            Vault.Vector3 pos = Actor.Position();
            float height = Arena.Heightmap[pos.x, pos.y];

            // Example with ground height 0 and underGround 10: the actor goes inactive once below
            // -4 and is relocated once below -10.
            if (pos.z < height - 4.0f)
            {
                Actor.ECondition.Active = false;
            }

            if (pos.z < height - underGround)
            {
                collided = false;
                // The target is computed once and reused across frames until AllowedSpawn reports
                // a collision.
                if(calculateNewSpawn)
                {
                calculateNewSpawn = false;
                target = AiHelp.CalcPosition(Actor, 40.0f, Actor.QueryPlayer());
                }
                // A refused spot means waiting this frame; only a collision forces a new target,
                // while other refusals retry the same target with circleCounter carried over.
                if (!AiHelp.AllowedSpawn(target, Actor.Radius, ref circleCounter, out collided))
                {
                    if (collided)
                    {
                    calculateNewSpawn = true;
                    circleCounter = 0;
                    }
                    return;
                }
                // The depth uses the ground height sampled at the old position, not at the target.
                Actor.Set(new Vector3(target.x, target.y, height - underGround));
                if(Actor is SubmergableEnemy)
                {
                ((SubmergableEnemy)Actor).Submerged(true);
                }
                
            }
            else
            {
                // Still sinking: force and velocity are zeroed so that only this direct move acts;
                // for example, underGround 10 at 0.1 s per frame lowers z by 1.
                Actor.Force = new Vector3(0,0,0);
                Actor.Velocity(new Vector3(0, 0, 0));
                Actor.Position(new Vector3(pos.x, pos.y, pos.z - underGround * deltaTime));
            }
        }

        private Vault.Vector3 target;

        private ParticleSystemPackage psPackage;

        static InitEmitDelegate cd = null;

        /// <summary>
        /// Sets each new particle's starting values; the rotation speed is random, from 0 up to
        /// about pi.
        /// </summary>
        private static void ce(ref Particle particle, ref Random random)
        {
            particle.Color = new Color(187, 152, 76, 255);
            particle.Energy = 1.0f;
            particle.Mass = 1.0f;
            particle.Rotation = 0.0f;
            particle.Size = 2.0f;
            particle.DeltaColor = new Microsoft.Xna.Framework.Vector4(0.07f, 0.07f, 0.07f, 0.0f);
            particle.DeltaEnergy = -0.8f;
            particle.DeltaRotation = (float)random.NextDouble() * 3.1415f;
            particle.DeltaSize = 2.0f;
        }
    }
}
