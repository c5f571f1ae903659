/*
 * Runs a short sequence that fires four sand-puff bursts and then spawns the boss. Load fills four
 * attack points and a particle package. Each Update runs a timer down, and every time it drops
 * below zero it plays a sound, bursts particles at the next point, shakes the camera and resets
 * the timer. Load must run before Update.
 */
using System;
using Microsoft.Xna.Framework;
using DalbeNo.Graphics;
using Vault;

using Vector3 = Vault.Vector3;

namespace SandWars
{
    public class BossIntro : IntroSequence
    {
        /// <summary>
        /// Bursts fired so far, and also the index into attackPoints. The attacks &gt; 3 check
        /// comes before firing, so it is never 4 when used.
        /// </summary>
        private int attacks = 0;
        private Vector3 startPosition;
        private ParticleSystemPackage ppBossAttack;
        /// <summary>
        /// Seconds until the next burst: 2 before the first, then 1, so bursts fall at about 2, 3,
        /// 4 and 5 seconds.
        /// </summary>
        private float shakeCamera = 2;
        private Vector3[] attackPoints = new Vector3[4];

        public override void Restart()
        {
            attacks = 0;
            Arena.AssetManager.ObjectiveManager.SetBossActive();
            Arena.AssetManager.ObjectiveManager.RestartWorm();
            startPosition = Arena.AssetManager.ObjectiveManager.BossRespawnPosition;
        }

        public override void Unload()
        {
        }

        public override void Load()
        {
            Arena.AssetManager.ObjectiveManager.SetBossActive();
            attacks = 0;
            startPosition = Arena.AssetManager.ObjectiveManager.BossRespawnPosition;
            
            // If several saved items are of type DrillEnd, the last one wins. If there are none,
            // attackPoints[0] stays zero and so do all four points.
            for (int i = 0; i < Arena.AssetManager.SavedItems.Count; i++)
            {
                if (Arena.AssetManager.SavedItems[i].Type == "DrillEnd")
                {
                    // Unit direction from the drill end toward concrete base 0, turned by a
                    // quarter pi about z and scaled to length 40.
                    attackPoints[0] = Vector3.Transform(
                        (Arena.AssetManager.ObjectiveManager.ForceConcreteBase(0).Position() - Arena.AssetManager.SavedItems[i].Position).Normalize(),
                        Matrix4x4.Rotation(MathHelper.PiOver4, 0, 0, 1));
                    attackPoints[0] *= 40;
                }
            }

            // The other three points are the first one turned about z by 90, 180 and 270 degrees.
            for (int i = 1; i < 4; i++)
            {
                attackPoints[i] = Vector3.Transform(attackPoints[0], Matrix4x4.Rotation(MathHelper.PiOver2 * i, 0, 0, 1));
            }

            ppBossAttack = new ParticleSystemPackage()
            {
                ParticleData = new ParticleData(60),
                ParticleEmitter = FindEmitter.SandPuff(20),
                ParticleTexture = Arena.Content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("ParticleTexture\\Smoke"),
            };
        }

        public override bool Update(float elapsed)
        {
            shakeCamera -= elapsed;
            if (attacks > 3)
            {
                Arena.AssetManager.ObjectiveManager.SpawnBoss();
                return true;
            }
            if (shakeCamera < 0)
            {
                Arena.SoundManager.PlaySound(SoundCue.SandPuff, false);
                ppBossAttack.ParticleEmitter.Transform = Matrix.CreateTranslation(attackPoints[attacks]);
                ppBossAttack.ParticleEmitter.BurstEmit(40);
                Arena.ParticleSystemManager.Play(ppBossAttack, ParticleSystemID.GrenadeExplosion_SmokeRandomSpread);
                attacks++;
                // Shake camera on each missile attack
                Arena.Camera.AddEffect(new CameraEffectShake());
                shakeCamera = 1;
            }
            
            return false;
        }
    }
}
