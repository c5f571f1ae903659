/*
 * Handles a survivor pod that flies from its spawn point to a destination, crashes, and then
 * serves as an objective that enemies can damage. During flight, Update advances TravelTime and
 * interpolates the position along a straight line while a smoke emitter follows the pod. On
 * arrival it snaps to its landing orientation, joins the AI target selector and triggers a sand
 * burst and sound. Kill is called for each hit and wears health down; at zero it fails the
 * objective and tears down its effects through ResetBasics.
 */
using Vault;
using Microsoft.Xna.Framework.Graphics;
using DalbeNo;
using static DalbeNo.Collide;
using Color = Microsoft.Xna.Framework.Color;

namespace SandWars
{
    public class SurvivorPod : ObjectiveItem
    {
        private Vector3 start;
        private Vector3 travel;
        private Vector3 current;
        private Matrix3x3 endRotation;
        private Matrix3x3 startRotation;
        private ParticleSystemPackage ppSurvivorPod;
        private ParticleSystemPackage ppSurvivorPodExplosion;

        public int SkyIndex { get; private set; }
        /// <summary>
        /// Builds the pod with a 3-unit item radius and starts the smoke emitter and the looping
        /// engine sound immediately.
        /// </summary>
        public SurvivorPod(Vector3 position, Vector3 destination, int skyIndex)
            : base(position, 3.0f, AllItems.SurvivorPod)
        {
            SkyIndex = skyIndex;
            // Lifts the target point 2 units so the pod lands slightly above it.
            destination.z += 2;
            Model.Local.Orientation *= Matrix3x3.Identity * 2;
            itemInfo.ability = ItemAbility.Objective;
            itemInfo.reaction = PlayerReaction.Pickup;
            ppSurvivorPod = new ParticleSystemPackage()
                                         {
                                         ParticleData = new ParticleData(220),
                                         ParticleEmitter = FindEmitter.SurvivorPodSmoke(150),
                                         ParticleTexture = Arena.Content.Load<Texture2D>(@"ParticleTexture\crystalParticle")
                                         };
            // Places the smoke emitter at the group's world position; Update keeps moving it there
            // during flight.
            ppSurvivorPod.ParticleEmitter.Transform = Microsoft.Xna.Framework.Matrix.CreateTranslation((Microsoft.Xna.Framework.Vector3)group.World.Position);
            ppSurvivorPod.ParticleEmitter.Emit();
            ppSurvivorPodExplosion = new ParticleSystemPackage()
                                         {
                                             ParticleData = new ParticleData(40),
                                             ParticleEmitter =
                                                 FindEmitter.SandDrill(40,
                                                                       Color.White,
                                                                       1.8f),
                                             ParticleTexture = Arena.Content.Load<Texture2D>(@"ParticleTexture\sandParticleSmall")
                                         };
            Arena.ParticleSystemManager.Play(ppSurvivorPod, ParticleSystemID.NoOp);
            Destination = destination;
            start = position;
            // The full flight vector; Update scales it by TravelTime / ArrivalTime.
            travel = destination - position;
            endRotation = Model.Local.Orientation *= Matrix3x3.Rotation(0.523598767f, -1, -1, 0);
            Vector3 direction = travel.Normalize();
            // Heading angle plus π/2: flying along +x gives direction (1, 0), Atan2 = 0, so
            // landingTilt = π/2.
            float landingTilt = Math.Atan2(direction.y, direction.x) + 1.5707964f;
            // The flight orientation: scaled by 3, turned a quarter turn about x, and then rotated
            // about z to face the travel direction.
            startRotation = Matrix3x3.Identity * 3 * Matrix3x3.Rotation(1.5707964f, 1, 0, 0) * Matrix3x3.Rotation(landingTilt, 0, 0, 1);
            Model.Local.Orientation = startRotation;
            Arena.SoundManager.PlaySound(SoundCue.PodEngine, true);
        }
        /// <summary>
        /// Empty so the pod does not spin or bob like other items.
        /// </summary>
        public override void Commit(float elapsed)
        {
        }
        public override void Update(float elapsed)
        {
            if (!Crashed)
            {
                // With ArrivalTime 8 and a factor of 5, the flight lasts 1.6 seconds.
                TravelTime += elapsed * 5;
                if (TravelTime > ArrivalTime)
                {
                    // Places the health bar 3 units to the right of the landed pod with a 35 by 9
                    // size.
                    ObjectiveHealthInfo.Position = new Vector3(Position().x + 3f, Position().y, 0);
                    ObjectiveHealthInfo.Size = new Vector2(35, 9);
                    TravelTime = ArrivalTime;
                    Crashed = true;
                    Model.Local.Orientation = endRotation;
                    AIEntitySelector.AddEntity(this);
                    ppSurvivorPod.ParticleEmitter.EndEmit();
                    float height = Arena.Heightmap[Position().x, Position().y] + 5;
                    ppSurvivorPodExplosion.ParticleEmitter.Transform = Microsoft.Xna.Framework.Matrix.CreateTranslation(Position().x, Position().y, height);
                    ppSurvivorPodExplosion.ParticleEmitter.BurstEmit(40);
                    Arena.ParticleSystemManager.Play(ppSurvivorPodExplosion, ParticleSystemID.GravitySystem);
                    Arena.SoundManager.StopSound(SoundCue.PodEngine);
                    Arena.SoundManager.PlaySound(SoundCue.SandPuff, false);
                }
                ppSurvivorPod.ParticleEmitter.Transform = Microsoft.Xna.Framework.Matrix.CreateTranslation((Microsoft.Xna.Framework.Vector3)group.World.Position);
                // Linear interpolation: at TravelTime 4 the pod is halfway along travel.
                current = start + ((TravelTime / ArrivalTime) * travel);
                Position(current);
            }
            else
            {
                base.Update(elapsed);
            }
        }
        /// <summary>
        /// Skips the base removal chain and uses ResetBasics, which also stops the smoke and engine
        /// sound.
        /// </summary>
        public override void KillInstant()
        {
            ResetBasics();
        }
        private void ResetBasics()
        {
            ActiveItem = false;
            ppSurvivorPod.ParticleEmitter.EndEmit();
            Arena.SoundManager.StopSound(SoundCue.PodEngine);
            AIEntitySelector.RemoveEntity(this);
            Arena.AssetManager.RemoveItemLevel(this);
        }
        public override void Kill()
        {
            // Each hit removes 0.05 health, so 2000 hits empty the starting 100. Each hit also
            // reports the pod's position to the objective manager as under attack.
            SetHealth(Health() - 0.05f);
            Arena.AssetManager.ObjectiveManager.UnderAttack = true;
            Arena.AssetManager.ObjectiveManager.Position = Position();
            Arena.SoundManager.PlaySound(SoundCue.ItemHit, true);
            // The ActiveItem check keeps a pod that is already destroyed from exploding and
            // failing the objective again.
            if (Health() <= 0 && ActiveItem)
            {
                Arena.SoundManager.PlayFrequentSound(SoundUnits.Explosion);
                GrenadeExplosion.Explode((Microsoft.Xna.Framework.Vector3)Position(), 1.5f);
                Arena.AssetManager.ObjectiveManager.HasFailed = true;
                Arena.AssetManager.ObjectiveManager.SetCurrentFail(ObjectiveSettings.WhatHasfailed.Survivorpod);
                ResetBasics();
            }
        }
    }
}
