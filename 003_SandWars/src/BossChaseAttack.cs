/*
 * Runs a boss worm's burrowing chase as a three-stage state machine that advances once per Update.
 * It sinks the worm over two seconds. Then, every 0.4 seconds, it moves the worm toward the player
 * along the ground and throws up a sand puff that costs a nearby player 10 health. After nine
 * puffs it sets the HasFired boss flag. OnEnter must run before Update, because it restarts the
 * stage and timer and builds the particle package that the puffs use. The actor must be a
 * BossCharacter, a SubmergableEnemy and a Worm, or the casts throw.
 */
using System;
using Vault;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace SandWars
{
    public class BossChaseAttack : FSMState
    {
        /// <summary>
        /// Seconds between puffs; the countdown is refilled to this value after each puff.
        /// </summary>
        private const float ResetPuffTimer = 0.4f;
        /// <summary>
        /// Largest step, in world units, that the worm moves per puff.
        /// </summary>
        private const int ChaseSpeed = 35;
        private const int TotalPuffs = 8;

        private ParticleSystemPackage ppWormChase;
        
        private enum Chase
        {
            GoUnderGround,
            ChasePlayer,
            EmergeInFront
        };

        private Chase state = Chase.ChasePlayer;

        private Vault.Vector3 heading;

        /// <summary>
        /// Target depth on the z axis; the dive moves z from 0 to this value over two seconds.
        /// </summary>
        private float goUnderGround = -55.0f;

        private float underGroundTimer;

        private float puffTimer = ResetPuffTimer;

        private int currentPuffs = 0;

        public BossChaseAttack(AiEnemy actor)
            : base(actor)
        {
        }

        public override void OnEnter()
        {
            // Each entry restarts at the dive; puffTimer and currentPuffs are not reset here, so
            // whatever they held before carries over.
            state = Chase.GoUnderGround;
            ((SubmergableEnemy)this.Actor).Submerged(false);
            ((BossCharacter)Actor).SetBossFlag(BossStates.HasFired,false);
            ((BossCharacter)Actor).SetBossFlag(BossStates.TargetSearch,false);

            // A new package is built on every entry and shared by all puffs in this chase.
            this.ppWormChase = new ParticleSystemPackage
            {
                ParticleData = new ParticleData(60), // Number of particles to be drawn simultaneously with this particle system
                ParticleEmitter = FindEmitter.SandPuff(30), // Smoke emitter
                ParticleTexture = Arena.Content.Load<Texture2D>("ParticleTexture\\Smoke")
            };

            this.Actor.ECondition.UnderTheSand = true;
            this.underGroundTimer = 0.0f;

            Worm worm = ((Worm)Actor);
            worm.PlayAnimation("Default");
            worm.ShapePosition = new Vault.Vector2(-200, 0);
        }

        public override void Update(float deltaTime)
        {
            Player player = (Player)Actor.QueryPlayer();
            if (player == null)
            {
                return;
            }

            switch (state)
            {
                case Chase.GoUnderGround:

                    this.underGroundTimer += deltaTime;
                    // The dive is linear: depth = timer / 2 * -55, so it is -27.5 after 1 s. At 2
                    // s the stage switches, but this frame still writes the computed depth, which
                    // can be slightly below -55.
                    float distance = (this.underGroundTimer / 2.0f) * goUnderGround;

                    if (distance <= goUnderGround)
                    {
                        this.state = Chase.ChasePlayer;
                    }
                    // z is set as an absolute value, not relative to the heightmap.
                    this.Actor.Position(new Vault.Vector3(this.Actor.Position().x, this.Actor.Position().y, distance));
                    break;

                case Chase.ChasePlayer:

                    this.puffTimer -= deltaTime;

                    if (this.puffTimer < 0)
                    {
                        Arena.SoundManager.PlaySound(SoundCue.SandPuff, false);

                        // The range test uses the player's position plus one velocity step, but
                        // the move below aims at the player's current position.
                        Vault.Vector3 target = player.Position() + player.Velocity();
                        float playerDistance = (target - this.Actor.Position()).Norm();

                        if (playerDistance > ChaseSpeed)
                        {
                            // heading is normalized before z is zeroed, so the step is 35 times
                            // the horizontal part of the unit vector and gets shorter when there
                            // is a height gap.
                            this.heading = (player.Position() - this.Actor.Position()).Normalize();
                            this.heading.z = 0.0f;

                            Vault.Vector3 pos = this.heading * (ChaseSpeed);

                            this.Actor.Position(this.Actor.Position() + pos);
                        }
                        else
                        {
                            // Close enough: snap onto the player's x and y while keeping the
                            // worm's depth.
                            Vault.Vector3 pos = new Vault.Vector3(player.Position().x, player.Position().y, this.Actor.Position().z);
                            this.Actor.Position(pos);
                        }


                        Vault.Vector3 wormPos = this.Actor.Position();
                        // The puff is drawn 2 units above the ground; pos1 is the ground point
                        // itself, used for both the no-spawn test and the hit test.
                        float height = Arena.Heightmap[wormPos.x, wormPos.y] +2;
                        Vault.Vector3 pos1 = new Vault.Vector3(wormPos.x, wormPos.y, height - 2);
                        // Particles are skipped when the ground point, with radius 7, collides
                        // with a no-spawn circle, but the damage check below still runs.
                        if (!AiHelp.CollideWithNoSpawnCircles(pos1, 7.0f))
                        {
                            // sets the emitter transform to the worm position
                            this.ppWormChase.ParticleEmitter.Transform =
                                Microsoft.Xna.Framework.Matrix.CreateTranslation(wormPos.x, wormPos.y,
                                                                                 height);
                            this.ppWormChase.ParticleEmitter.BurstEmit(30); // Emits 30 particles

                            Arena.ParticleSystemManager.Play(this.ppWormChase, ParticleSystemID.GrenadeExplosion_SmokeRandomSpread);
                        }
                        // A hit is within 6 units of the player measured in 3D, so the player's
                        // height counts.
                        if ((pos1 - player.Position()).Norm() < 6.0f)
                        {
                            player.Health -= 10;
                            player.IsHit = true;
                        }
                        this.puffTimer = ResetPuffTimer;
                        this.currentPuffs++;

                        // currentPuffs is raised before this test, so the switch happens on the
                        // ninth puff.
                        if (this.currentPuffs > 8)
                        {
                            this.currentPuffs = 0;
                            this.state = Chase.EmergeInFront;
                        }
                    }
                    break;

                // This stage has no exit of its own; HasFired is set to true again on every Update
                // until the state is left.
                case Chase.EmergeInFront:
                    ((BossCharacter)Actor).SetBossFlag(BossStates.HasFired, true);

                    break;
            }
        }

        public override void OnExit()
        {
        }
    }
}
