/*
 * A pod flies in a straight line to a ground point, lands, and then becomes a damageable
 * objective. TravelTime advances by three times elapsed, and the position is interpolated from
 * start to destination. When TravelTime passes 8, about 2.7 seconds, the pod lands: it plays its
 * landing effects, restores its orientation and registers with AIEntitySelector. After landing,
 * Update defers to the base item, and Kill wears health down until the objective fails.
 */
using System;
using Vault;
using DalbeNo.Graphics;


namespace SandWars
{
   public class TurretPod : ObjectiveItem
    {
        Vector3 start;
        Vector3 travel;
        Vector3 current;
        Matrix3x3 savedStart;
        Matrix3x3 startRotation;
        ParticleSystemPackage ppTurretPod;
        ParticleSystemPackage ppTurretCrash;

        public int SkyIndex
        {
            get;
            private set;
        }

        public TurretPod(Vector3 position, Vector3 destination, int skyIndex)
            : base(position, 3.0f, AllItems.AmmoPod)
        {
            // The engine cue runs during flight and is stopped on landing or in ResetBasics.
            Arena.SoundManager.PlaySound(SoundCue.PodEngine, true);
            SkyIndex = skyIndex;
            base.itemInfo.ability = ItemAbility.Objective;
            itemInfo.reaction = PlayerReaction.Pickup;

            ppTurretPod = new ParticleSystemPackage()
            {
                ParticleData = new ParticleData(100U),
                ParticleEmitter = FindEmitter.TurretPodSmoke(50),
                ParticleTexture = Arena.Content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("ParticleTexture\\crystalParticle"),
            };

            ppTurretCrash = new ParticleSystemPackage()
            {
                ParticleData = new ParticleData(35U),
                ParticleEmitter = FindEmitter.SandPuff(35),
                ParticleTexture = Arena.Content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("ParticleTexture\\Smoke"),
            };
            ppTurretPod.ParticleEmitter.Emit();
            Arena.ParticleSystemManager.Play(ppTurretPod, ParticleSystemID.NoOp);

            // destination
            float y = (Arena.Heightmap[destination.x, destination.y]) + 1.0f;
            // The landing point sits 1 unit above the heightmap at the destination's x and y; the
            // given z is ignored.
            Destination = new Vector3(destination.x, destination.y, y);


            // calculate the travel path by substracing the end position with the starting position
            this.start = position;
            this.travel = Destination - position;

            // get the normal of the vector
            Vector3 n = travel.Normalize();
            // rotation plane shifting in (Radians)
            float angle = (Vault.Math.Atan2(n.y, n.x)) + Microsoft.Xna.Framework.MathHelper.PiOver2;
            // Combines a 90 degree rotation about x with a rotation about z by the travel heading
            // plus 90 degrees. Example: travelling along +x, n = (1, 0, 0), gives an angle of π/2.
            startRotation = Matrix3x3.Identity * Matrix3x3.Rotation(Microsoft.Xna.Framework.MathHelper.PiOver2, 1, 0, 0) * Matrix3x3.Rotation(angle, 0, 0, 1);
            // Keeps the model's own orientation so it can be restored when the pod lands.
            savedStart = Model.Local.Orientation;
            Model.Local.Orientation = startRotation;
        }


        public override void Commit(float elapsed)
        {
        }

        public override void Update(float elapsed)
        {
            if (!Crashed)
            {
                TravelTime += (elapsed * 3);

                if (TravelTime > 8.0f)
                {
                    ppTurretCrash.ParticleEmitter.Transform = Microsoft.Xna.Framework.Matrix.CreateTranslation((Microsoft.Xna.Framework.Vector3)Position());
                    ppTurretCrash.ParticleEmitter.BurstEmit(35);
                    Arena.ParticleSystemManager.Play(ppTurretCrash, ParticleSystemID.GrenadeExplosion_SmokePlanarSpread);
                    Arena.SoundManager.StopSound(SoundCue.PodEngine);
                    Arena.SoundManager.PlaySound(SoundCue.SandPuff, false);
                    // Clamping to 8 makes the final interpolation land exactly on Destination, and
                    // Crashed stops this flight branch from running again.
                    TravelTime = 8.0f;
                    Crashed = true;
                    // The pod is offered to AIEntitySelector only after landing.
                    AIEntitySelector.AddEntity(this);
                    Model.Local.Orientation = savedStart;
                    ObjectiveHealthInfo.Position = new Vector3(Position().x + 3, Position().y, 0);
                    ObjectiveHealthInfo.Size = new Vector2(25.0f, 9.0f);
                    ppTurretPod.ParticleEmitter.EndEmit();
                }
                ppTurretPod.ParticleEmitter.Transform = Microsoft.Xna.Framework.Matrix.CreateTranslation((Microsoft.Xna.Framework.Vector3)Position());
                // Linear interpolation: a TravelTime of 4 puts the pod halfway along travel.
                current = start + (TravelTime / 8.0f * travel);

                Position(current);
                // During flight the base update is skipped.
                return;
            }
            base.Update(elapsed);

        }

        /// <summary>
        /// Removes the pod without the explosion or the objective failure that Kill triggers.
        /// </summary>
        public override void KillInstant()
        {
            ResetBasics();
        }
        public override void Kill()
        {
            // Each call removes 0.05 health and points the objective manager at this pod. Failure
            // needs health strictly below zero.
            SetHealth(Health() - 0.05f);
            Arena.AssetManager.ObjectiveManager.UnderAttack = true;
            Arena.AssetManager.ObjectiveManager.Position = Position();
            Arena.SoundManager.PlaySound(SoundCue.ItemHit, true); 
            // ResetBasics clears ActiveItem, so the explosion and the failure happen at most once.
            if (Health() < 0 && ActiveItem == true)
            {
                ResetBasics();
                Arena.SoundManager.PlayFrequentSound(SoundUnits.Explosion);
                GrenadeExplosion.Explode((Microsoft.Xna.Framework.Vector3)Position(), 1.5f);
                Arena.AssetManager.ObjectiveManager.HasFailed = true;
                Arena.AssetManager.ObjectiveManager.SetCurrentFail(ObjectiveSettings.WhatHasfailed.TurretPod);
            }

        }

        /// <summary>
        /// Shared teardown: stops the trail and the engine sound, and removes the pod from AI
        /// selection and from the level.
        /// </summary>
        void ResetBasics()
        {
            ActiveItem = false;
            ppTurretPod.ParticleEmitter.EndEmit();
            Arena.SoundManager.StopSound(SoundCue.PodEngine);
            AIEntitySelector.RemoveEntity(this);
            Arena.AssetManager.RemoveItemLevel(this);
        }
    }
}
