/*
 * Drives a drill objective that rides an FBX animation into place, then turns into a stationary
 * extended drill that players must defend. The constructor runs StartupDrill, which loads the
 * animation, hangs the drill's group under the Dummy01 node and creates five collision nodes, and
 * then sets up the smoke and sand particle systems. While moving, Update advances the animation
 * and Commit keeps the smoke emitters on the model's Emit nodes. Once StartDigging is called,
 * Update only checks the collision nodes. Each hit lowers health, and at zero health a four-second
 * explosion sequence ends in KillInstant. Restart reverts the model and repeats the startup steps.
 */
#region Using Directives
using System;
using System.Collections.Generic;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

using Vault;
using Vault.Sheet;
using Vault.Scene;


using DalbeNo;
using static DalbeNo.Collide;
using DalbeNo.Graphics;

using Vec2 = Vault.Vector2;
using Vec3 = Vault.Vector3;

#endregion

namespace SandWars
{
    /// <summary>
    /// An objective item whose phase is chosen by the moving flag: animated travel while true,
    /// drilling and taking hits once StartDigging sets it false.
    /// </summary>
    public class Drill : ObjectiveItem
    {
        #region DrillCollisionNodes
        // Define drill hitnode entities based on local coordinates
        Vault.Vector3[] collisionPositions = { new Vault.Vector3(-11, -10, 0),
                                             new Vault.Vector3(-11, 5, 0),  
            								 new Vault.Vector3(16, -10, 0),
                                             new Vault.Vector3(16, 5, 0),
                                             new Vault.Vector3(0, 2.5f, 0)}; 

        /// <summary>
        /// Must match the length of collisionPositions, because the node loop indexes that array up
        /// to this count.
        /// </summary>
        private const int CollisionNodes = 5;

        /// <summary>
        /// Hit flags on these nodes are read and reset every frame by UpdateHits, and the nodes are
        /// removed from the AI selector and God by GetRidOfNodes.
        /// </summary>
        private DrillCollisionNode[] collisionNodes = new DrillCollisionNode[CollisionNodes];
        #endregion

        #region Variables
        private const float RadiusSmallDrill = 0f;
        private const float RadiusLargeDrill = 0f;

        /// <summary>
        /// Animation that carries the drill's group under its Dummy01 node; the drill moves only by
        /// sampling this animation while moving is true.
        /// </summary>
        private FbxGroup animationGroup = null;
        /// <summary>
        /// Last animation time the drill plays to, in the take's own units; Update clamps time to
        /// this value on arrival.
        /// </summary>
        private int endTake = 0;

        /// <summary>
        /// True from startup until StartDigging; it selects between animation playback in Update
        /// and hit processing in UpdateHits.
        /// </summary>
        private bool moving = false;
        /// <summary>
        /// Set by Kill when health runs out; Update then counts down the explosion sequence.
        /// </summary>
        private bool deathExplosion = false;
        /// <summary>
        /// Time since the last explosion burst, reset to 0 at each burst.
        /// </summary>
        private float explosionCounter = 0f;
        /// <summary>
        /// Total time spent exploding; reaching TotalExplosionTime ends in KillInstant.
        /// </summary>
        private float accumulatedExplosionTime = 0f;
        private const float TotalExplosionTime = 4f;
        private const float ExplosionInterval = 0.5f;

        #region Emitters
        private const int NumEmitters = 7;
        /// <summary>
        /// The first six normals point outward in the xy plane, and the seventh points along +z.
        /// StartDigging applies them by index to the seven smoke emitters.
        /// </summary>
        private Vault.Vector3[] emitterNormals = {
                                                    new Vault.Vector3(0.5f, 0.5f, 0.0f),
                                                    new Vault.Vector3(1, 0, 0),
                                                    new Vault.Vector3(0.5f, -0.5f, 0.0f),
                                                    new Vault.Vector3(-0.5f, 0.5f, 0.0f),
                                                    new Vault.Vector3(-1, 0, 0),
                                                    new Vault.Vector3(-0.5f, -0.5f, 0.0f),
                                                    new Vault.Vector3(0.0f, 0f, 1f),
        };
        /// <summary>
        /// Only the first six packages emit from the start; the seventh is created idle, and its
        /// transform supplies the sand puff's position in StartDigging.
        /// </summary>
        private ParticleSystemPackage[] ppDrillSmoke = new ParticleSystemPackage[NumEmitters];
        private ParticleSystemPackage ppDrillSand = new ParticleSystemPackage();
        /// <summary>
        /// Emit0 to Emit6 nodes of the current model, filled by FindDummyEmitters and read for
        /// emitter positions.
        /// </summary>
        private Group[] dummyEmitters = new Group[NumEmitters];
        #endregion

        /// <summary>
        /// Keeps the Turret_start sound to one play per arrival, because Update reaches the arrival
        /// branch on every frame after arriving.
        /// </summary>
        private bool playOnceTransforming = true;

        public bool Arrived
        {
            // Exact equality works because Update clamps time to endTake once it reaches or passes
            // it.
            get { return time == endTake; }
        }

        /// <summary>
        /// Playback time in the take's units; Update adds 450 of them per second.
        /// </summary>
        private long time = 0;

        private Random random = new Random();

        #endregion
        /// <summary>
        /// The base item starts with orientation 0 and the Drill item type, and the particle
        /// systems are created after StartupDrill has set up the model.
        /// </summary>
        public Drill(Vault.Vector3 position) : base(position, 0f, AllItems.Drill)
        {
            // Make sure the drill fits the requirements:
            StartupDrill();

            // Start the particlesystems
            AddParticleSystems();
        }

        /// <summary>
        /// Resets all state flags, so Restart can call it again.
        /// </summary>
        private void StartupDrill()
        {
            // Setup the variables 
            ObjectiveHealthInfo.Position = new Vec3(-1000, 0, 0);
            // Until arrival the health display sits at x = -1000 with zero size; Update gives it
            // its real place and size once the drill arrives.
            ObjectiveHealthInfo.Size = new Vec2(0, 0);
            time = 0;
            ActiveItem = true;
            moving = true;
            deathExplosion = false;
            explosionCounter = 0;
            accumulatedExplosionTime = 0;
            playOnceTransforming = true;
            #region Extendtime-shit
            // Also loads the take; both are needed to compute endTake.
            animationGroup = Arena.Content.Load<FbxGroup>(@"Items\AnimationDrill");
            Take take = animationGroup.takes["Take 001"];

            // Shorten the animation
            endTake = (int)take.end - 250;
            #endregion
            #region CollisionNodeStuff
            // Generate the hit nodes that collide
            Arena.AssetManager.AddToScene(this);

            // Put all nodes as God entities.
            // These entities will only be used for collision detection
            for (int i = 0; i < CollisionNodes; ++i)
                collisionNodes[i] = new DrillCollisionNode(collisionPositions[i]);
            #endregion
            #region Adding this to lists
            // Kicking the drill from the scene
            Arena.Scene.Remove(this.Model);

            //Adding this to the item list  
            Arena.AssetManager.LevelItems.Add(this);

            // attach the drill to the node called Dummy01 of the animation
            string nodename = @"Dummy01";
            // Parents the drill's group to every node named Dummy01, so the group inherits the
            // animated transform; the model was removed from the scene just above, so it now
            // appears only through the animation group.
            Vault.Scene.Find.ForEach(animationGroup, nodename, delegate(Node node)   // Needed for animations
            {
                (node as Group).Add(group);
            }
            );

            // The animation group is the drill's scene entry while moving, which is why
            // KillInstant and SwitchDrill remove it in that phase.
            Arena.Scene.Add(animationGroup);
            #endregion
            // Marks the drill as an objective, and players react to it by stopping.
            itemInfo.ability = ItemAbility.Objective;
            itemInfo.reaction = PlayerReaction.Stop;

            // Scales the group to 0.7 in x and y and leaves z unchanged.
            group.Local.Orientation = group.Local.Orientation * new Matrix3x3(0.7f, 0, 0,
                                                                               0, 0.7f, 0,
                                                                               0,    0, 1);

            // Move to correct position
            group.Local.TranslateLocal(new Vec3(-3, 2, 0));
        }

        /// <summary>
        /// Mixes spaces: x and y come from the world transform, which follows the animation, while
        /// z is the group's local z.
        /// </summary>
        public override Vec3 Position()
        {
            return new Vec3(group.World.Position.x, group.World.Position.y, group.Local.Position.z);
        }

        /// <summary>
        /// Runs only while moving; after digging starts, SwitchDrill places the emitters once and
        /// they stay put.
        /// </summary>
        public override void Commit(float elapsed)
        {
            if (moving)
            {
                // Covers all seven emitters, including the idle seventh, whose last transform
                // later gives the sand puff's position.
                for (int i = 0; i < NumEmitters; ++i)
                {
                    Vec3 pos = dummyEmitters[i].World.Position;
                    // Emitters sit 2 units below the Emit node in z.
                    ppDrillSmoke[i].ParticleEmitter.Transform = Matrix.CreateTranslation(pos.x, pos.y, pos.z - 2.0f);
                }
            }
        }

        public override void Update(float elapsed)
        {
            // Bursts happen every 0.5 s until 4 s have passed in total. For example, at 60 fps a
            // burst fires about every 30 frames, for roughly eight bursts.
            if (deathExplosion)
            {
                accumulatedExplosionTime += elapsed;
                explosionCounter += elapsed;

                if (accumulatedExplosionTime >= TotalExplosionTime)
                {
                    // After 4 s the drill is removed and the health display is parked again at x =
                    // -1000 with zero size.
                    KillInstant();
                    ObjectiveHealthInfo.Position = new Vec3(-1000, 0, 0);
                    ObjectiveHealthInfo.Size = new Vec2(0, 0);
                }
                else if (explosionCounter >= ExplosionInterval)
                {
                    explosionCounter = 0f;
                    // NextDouble lies in [0, 1), so each offset lies in [-1, 1) and the burst
                    // position below in [-6, 6) on x and y.
                    float randomOffsetX = ((float)random.NextDouble() * 2f) - 1f;
                    float randomOffsetY = ((float)random.NextDouble() * 2f) - 1f;

                    // From 3.5 s on, a burst is placed at (0, 0, 5) with a second argument of 2;
                    // earlier bursts use the random x/y offset at z = 9 with 1.
                    if (accumulatedExplosionTime >= (TotalExplosionTime - 0.5f))
                    {
                        Arena.SoundManager.PlayFrequentSound(SoundUnits.Explosion); 
                        GrenadeExplosion.Explode(new Vec3(0, 0, 5), 2f);
                    }
                    else
                    {
                        Arena.SoundManager.PlayFrequentSound(SoundUnits.Explosion);
                        GrenadeExplosion.Explode(new Vec3(randomOffsetX * 6f, randomOffsetY * 6f, 9), 1f);
                    }
                }
            }

            // During drilling, including the explosion sequence, the animation no longer advances;
            // only hit checks run.
            if (!moving)
            {
                UpdateHits();
                return;
            }

            // The engine cue is driven at a fixed shipSpeed of 1.5 for the whole ride.
            Arena.SoundManager.soundCues[(int)SoundCue.DustFlyEnginePlayer2].SetVariable("shipSpeed", 1.5f);
            Arena.SoundManager.PlaySound(SoundCue.DustFlyEnginePlayer2, true);

            Take take = animationGroup.takes["Take 001"];

            // Takes 450 take units per second, truncated per frame. At 60 fps about 7 units are
            // added each frame, and a frame shorter than 1/450 s adds nothing.
            time += (int)(elapsed * 450);

            // Stops the engine sound 550 units, about 1.2 s, before arrival.
            if (time >= endTake - 550)
                if (Arena.SoundManager.soundCues[(int)SoundCue.DustFlyEnginePlayer2].IsPlaying)
                    Arena.SoundManager.soundCues[(int)SoundCue.DustFlyEnginePlayer2].Stop(AudioStopOptions.Immediate);

            if (time >= endTake)
            {
                // Clamping makes Arrived true and freezes the pose on the final sampled frame.
                time = endTake;
                take.Update(endTake, animationGroup.nodes);
                Vec3 pos = Position();
                // The health display is placed 8 right and 10 below the drill at size 60 by 15.
                ObjectiveHealthInfo.Position = new Vec3(pos.x + 8, pos.y - 10, 0);
                ObjectiveHealthInfo.Size = new Vec2(60, 15);

                for (int i = 0; i < ppDrillSmoke.Length; i++)
                {
                    // The last package is skipped; it was never started in AddParticleSystems.
                    if (i != ppDrillSmoke.Length - 1)
                        ppDrillSmoke[i].ParticleEmitter.EndEmit();
                }
                if (playOnceTransforming)
                {
                    playOnceTransforming = false;
                    Arena.SoundManager.PlaySound("Turret_start");
                }
                return;
            }
            // Keeps time within the take's length before sampling at take.start plus time.
            time %= take.end - take.start;
            take.Update(take.start + time, animationGroup.nodes);
        }

        /// <summary>
        /// Every hit node costs one Kill, so five nodes hit in one frame take 0.25 health. Only one
        /// hit sound plays per frame.
        /// </summary>
        private void UpdateHits()
        {
            // Check for hits with all collisionnodes
            // Order does not matter
            bool soundIt = false;
            for (int i = 0; i < CollisionNodes; ++i)
            {
                if(collisionNodes[i].IsHit)
                {
                    Kill();
                    soundIt = true;
                }
                // Resetting each node every frame means a hit counts only in the frame it is
                // reported.
                collisionNodes[i].Reset();
            }
            if (soundIt)
                Arena.SoundManager.PlaySound(SoundCue.ItemHit, true);
        }

        /// <summary>
        /// Takes the collision nodes out of AI targeting and out of God.
        /// </summary>
        private void GetRidOfNodes()
        {
            for (int i = 0; i < CollisionNodes; ++i)
            {
                AIEntitySelector.RemoveEntity(collisionNodes[i]);
                God.Remove(collisionNodes[i]);
            }
        }

        /// <summary>
        /// Stops the drilling loop, records the drill as the failed objective, and tears down the
        /// scene, collision and particle state.
        /// </summary>
        public override void KillInstant()
        {
            Arena.SoundManager.StopSound(SoundCue.DrillDrilling);

            
            ActiveItem = false;
            Arena.AssetManager.ObjectiveManager.SetCurrentFail(ObjectiveSettings.WhatHasfailed.Drill);
            AIEntitySelector.RemoveEntity(this);
            GetRidOfNodes();

            // A moving drill lives inside the animation group, so it is detached from it. A
            // digging drill was added to the scene directly and is removed as a level item.
            if (moving)
            {
                (animationGroup.Children[0] as Group).Remove(group);
                Arena.Scene.Remove(animationGroup);
            }
            else
                Arena.AssetManager.RemoveItemLevel(this);

            // Remove the particlesystems
            for (int i = 0; i < NumEmitters; i++)
                ppDrillSmoke[i].ParticleEmitter.EndEmit();
            // The sand puff is stopped too, although it only emits after StartDigging.
            ppDrillSand.ParticleEmitter.EndEmit();

        }

        /// <summary>
        /// Each call subtracts 0.05 health and reports the attack position to the objective
        /// manager. For example, a health of 1 would need 20 calls to reach 0.
        /// </summary>
        public override void Kill()
        {
            Arena.AssetManager.ObjectiveManager.UnderAttack = true;
            Arena.AssetManager.ObjectiveManager.Position = Position();
            SetHealth(Health() - 0.05f);

            // The ActiveItem check stops the explosion from being started again after KillInstant.
            if (Health() <= 0 && ActiveItem == true)
            {
                deathExplosion = true;
            }
        }

        /// <summary>
        /// Replaces the animated model with the extended drill, 4 units higher in z, and adds it
        /// straight to the scene so it no longer follows the animation.
        /// </summary>
        private void SwitchDrill()
        {
            (animationGroup.Children[0] as Group).Remove(group);
            Arena.Scene.Remove(animationGroup);

            // Position is read before the model swap, so the new model keeps the old spot.
            Vec3 drillPos = new Vec3(Position().x, Position().y, Position().z + 4);

            SwitchModel(drillPos, 0f, AllItems.DrillExtended);

            // make emitters childs of the mesh, just to follow the rotations etc.
            FindDummyEmitters();

            // Add the new mesh (Or add the old mesh)
            Arena.Scene.Add(group);

            // The extended model is scaled to 0.8 in x and y, against 0.7 for the travelling
            // model.
            group.Local.Orientation = group.Local.Orientation * new Matrix3x3(0.8f, 0, 0,
                                                                               0, 0.8f, 0,
                                                                               0, 0, 1);

            // Positions only the first six emitters, adding each Emit node's local offset to the
            // group's world position and lowering it 2 units. The seventh keeps the transform it
            // had from Commit.
            for (int i = 0; i < NumEmitters - 1; ++i)
            {
                drillPos = group.World.Position + dummyEmitters[i].Local.Position;
                ppDrillSmoke[i].ParticleEmitter.Transform = Matrix.CreateTranslation(drillPos.x, drillPos.y, drillPos.z - 2.0f);
            }
        }

        /// <summary>
        /// Must be called only after the drill is in place: it stops movement, swaps the model and
        /// starts the drilling sound and particles.
        /// </summary>
        public void StartDigging()
        {
            moving = false;

            SwitchDrill();
            Arena.SoundManager.PlaySound(SoundCue.DrillDrilling, true);

            ParticleEmitterModifier modifier = new ParticleEmitterModifier();

            // Gives each emitter its outward normal from emitterNormals, so smoke spreads radially
            // and the seventh emitter points along +z.
            for (int i = 0; i < NumEmitters; ++i)
            {
                modifier.Normal = emitterNormals[i];
                ppDrillSmoke[i].ParticleEmitter.Modify(modifier);
            }

            // set position of sandpuff
            Vec3 pos = new Vec3(ppDrillSmoke[NumEmitters - 1].ParticleEmitter.Transform.M41, ppDrillSmoke[NumEmitters - 1].ParticleEmitter.Transform.M42, ppDrillSmoke[NumEmitters - 1].ParticleEmitter.Transform.M43);
            // M41 to M43 hold the translation of an XNA Matrix, so the sand puff starts where the
            // seventh smoke emitter was last placed.
            ppDrillSand.ParticleEmitter.Transform = Matrix.CreateTranslation(pos);
            ppDrillSand.ParticleEmitter.Emit();
            if (!ppDrillSand.ParticleEmitter.IsConnected)
            {

                // Registered only when the emitter reports no connection, so a repeat call does
                // not play it twice.
                Arena.ParticleSystemManager.Play(ppDrillSand, ParticleSystemID.GrenadeExplosion_SmokePlanarSpread);
            }

        }

        /// <summary>
        /// The model returns to the plain drill at the origin before StartupDrill, which then
        /// reattaches it to a freshly loaded animation.
        /// </summary>
        public void Restart()
        {
            SwitchModel(new Vec3(0, 0, 0), 0f, AllItems.Drill);

            StartupDrill();
            FindDummyEmitters();
            StartupParticleSystemsAgain();
        }

        #region ParticleSystems and Initialisation
        /// <summary>
        /// Builds seven smoke packages of 120 particles each and one sand package of 45. Only the
        /// first six start emitting and playing here.
        /// </summary>
        private void AddParticleSystems()
        {
            for (int i = 0; i < NumEmitters; ++i)
            {
                ppDrillSmoke[i] = new ParticleSystemPackage
                {
                    ParticleData = new ParticleData(120),
                    ParticleEmitter = FindEmitter.DrillEngineSmoke(40),
                    ParticleTexture = Arena.Content.Load<Texture2D>(@"ParticleTexture\Smoke3")
                };
                // The seventh smoke package is left idle.
                if (i < NumEmitters - 1)
                {
                    ppDrillSmoke[i].ParticleEmitter.Emit();
                    Arena.ParticleSystemManager.Play(ppDrillSmoke[i], ParticleSystemID.NoOp);
                }
            }

            ppDrillSand = new ParticleSystemPackage
            {
                ParticleData = new ParticleData(45),
                ParticleEmitter = FindEmitter.SandPuff(30),
                ParticleTexture = Arena.Content.Load<Texture2D>(@"ParticleTexture\Smoke")
            };
            // Must run after the packages exist, because Commit uses dummyEmitters together with
            // ppDrillSmoke.
            FindDummyEmitters();
        }

        /// <summary>
        /// Looks up each Emit node on the current Model; Restart and SwitchDrill call it again
        /// after a model swap.
        /// </summary>
        private void FindDummyEmitters()
        {
            for (int i = 0; i < NumEmitters; ++i)
            {
                // Find" Emit0" to "Emit6"
                // and put in the array of emitter groups.
                string name = @"Emit" + i.ToString(Arena.Culture);

                // If several nodes share a name, the last one visited wins. If none is found, the
                // slot keeps its previous group.
                Vault.Scene.Find.ForEach(Model, name, delegate(Node node)
                {
                    dummyEmitters[i] = node as Group;
                }
                );
            }
        }

        /// <summary>
        /// Restarts the first six smoke emitters and registers each with the particle manager only
        /// if it reports no connection.
        /// </summary>
        private void StartupParticleSystemsAgain()
        {
            for (int i = 0; i < NumEmitters; ++i)
            {
                if (i < NumEmitters - 1)
                {
                    ppDrillSmoke[i].ParticleEmitter.Emit();
                    if (!ppDrillSmoke[i].ParticleEmitter.IsConnected)
                    {
                        Arena.ParticleSystemManager.Play(ppDrillSmoke[i], ParticleSystemID.NoOp);
                    }
                }
            }
        }
        #endregion
    }
}
