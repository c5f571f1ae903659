/*
 * Pooled spit projectile, created once per storage slot, armed by Reset and returned to its slot
 * through AmmoStorage.ResetBulletIndex. After Reset it flies straight each Commit, doing no
 * damage, with a small circle and a trail of spit particles. Within 6 units of its destination it
 * explodes in place: damage becomes 10 and the circle widens to radius 5. It stays for another 0.1
 * seconds of Commit time so collisions can register, then Kill removes it. Remove ends a flight
 * early with a smaller burst.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using DalbeNo;
using AmmoType = SandWars.AmmoStorage.ProjectileTypes;
using Vector2 = Vault.Vector2;
using Vector3 = Vault.Vector3;
using static DalbeNo.Collide;


namespace SandWars
{
    public class StorageEnemyGrenade : AmmoStorageProjectile
    {
        const float TIMETOLIVE = 1.0f;

        const float Radius = 1.5f;

        Vector3 destination;

        ParticleSystemPackage ppSpitterExplosion;
        ParticleSystemPackage ppSpit;

        bool exploded;
        float collision = 0.1f; //Time left after explosion for checking colisions from the store the storage circle.

        bool hasBeenRemoved;

        public StorageEnemyGrenade(AmmoType type, int listIndex)
            : base(null, null, listIndex, type)
        {
            AmmoMirror = 1;
            // Starts as already removed, so Kill does nothing before the first Reset.
            hasBeenRemoved = true;
            ppSpitterExplosion = new ParticleSystemPackage
            {
                ParticleData = new ParticleData(30),
                ParticleEmitter = FindEmitter.CrawlerSpitExplosion(20),
                ParticleTexture = Arena.Content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>(@"ParticleTexture\crystalParticle")
            };

            ppSpit = new ParticleSystemPackage
            {
                ParticleData = new ParticleData(100),
                ParticleEmitter = FindEmitter.CrawlerSpit(50, Color.GreenYellow),
                ParticleTexture = Arena.Content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>(@"ParticleTexture\crystalParticle")
            };
        }

        public void Reset(Vector3 position, Vector3 velocity, Vector3 destination, Entity owner)
        {
            AmmoPosition = position;
            AmmoVelocity = velocity;
            AmmoOwner = owner;
            this.destination = destination;
            AmmoShape.position = new Vector2(position.x, position.y);
            AmmoShape.radius = Radius;
            // Every per-flight field is restored, including the 1.5 radius and the 0.1 second
            // collision window, because the object is reused across shots.
            hasBeenRemoved = false;
            exploded = false;
            collision = 0.1f;
            Removed = false;
            Damage = 0.0f;
            AmmoTimeToLive = TIMETOLIVE;

            ppSpit.ParticleEmitter.Emit();
            Arena.ParticleSystemManager.Play(ppSpit, ParticleSystemID.NoOp);
        }

        public override void Kill()
        {
            // Acts only after an explosion and at most once per flight, since hasBeenRemoved is
            // cleared only by Reset.
            if (exploded && !hasBeenRemoved)
            {
                hasBeenRemoved = true;
                ppSpit.ParticleEmitter.EndEmit();
                God.Remove(this);
                Arena.AmmoStorage.ResetBulletIndex(AmmoType, AmmoListIndex);
            }
        }

        public override void Remove()
        {
            // Removed guards this, so repeated calls within one flight release the slot once. It
            // marks the grenade exploded and plays a 20-particle burst where it is.
            if (Removed == false)
            {
                exploded = true;
                ppSpit.ParticleEmitter.EndEmit();
                ppSpitterExplosion.ParticleEmitter.Transform = Matrix.CreateTranslation(AmmoPosition);
                ppSpitterExplosion.ParticleEmitter.BurstEmit(20);
                Arena.ParticleSystemManager.Play(ppSpitterExplosion, ParticleSystemID.GravitySystem);


                God.Remove(this);
                Arena.AmmoStorage.ResetBulletIndex(AmmoType, AmmoListIndex);
                Removed = true;
            }

        }

        public override void Update(float elapsed)
        {
            // Keeps the collision circle's xy in step with the position Commit moves.
            AmmoShape.position = new Vector2(AmmoPosition.x, AmmoPosition.y);
        }

        public override void Commit(float elapsed)
        {
            if (!exploded)
            {
                AmmoPosition += AmmoVelocity * elapsed;
                ppSpit.ParticleEmitter.Transform = Matrix.CreateTranslation(this.AmmoPosition);

                // The distance uses all three components, so a difference in z counts toward the
                // 6-unit threshold.
                if ((AmmoPosition - destination).Norm() < 6.0f)
                {
                    Damage = 10;
                    ppSpit.ParticleEmitter.EndEmit();

                    ppSpitterExplosion.ParticleEmitter.Transform = Matrix.CreateTranslation(AmmoPosition);
                    ppSpitterExplosion.ParticleEmitter.BurstEmit(30);

                    Arena.ParticleSystemManager.Play(ppSpitterExplosion, ParticleSystemID.GravitySystem);

                    // The widened circle is pinned to the blast point, because the position no
                    // longer advances after this.
                    AmmoShape.radius = 5;
                    AmmoShape.position = new Vector2(AmmoPosition.x, AmmoPosition.y);

                    this.exploded = true;
                }
            }
            else
            {
                // Counts down the 0.1 second window; Kill runs on the first frame it drops below
                // zero.
                collision -= elapsed;

                if (collision < 0.0f)
                {
                    Kill();
                }
            }
        }
    }
}
