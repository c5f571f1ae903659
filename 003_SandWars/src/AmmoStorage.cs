/*
 * Keeps a fixed pool of 50 prebuilt projectiles for each projectile type, so weapons reuse objects
 * instead of creating new ones per shot. RestartAmmoStorage removes any earlier projectiles, puts
 * the shared laser model back into the scene and rebuilds every slot. FetchBullet hands out the
 * next unused slot by scanning forward from a per-type cursor, and ResetBulletIndex marks a slot
 * free again. FetchBullet and ResetBulletIndex read slots that only RestartAmmoStorage fills, so
 * it has to run first.
 */
using System;
using System.Collections.Generic;
using Vault;

namespace SandWars
{
    public class AmmoStorage
    {
        /// <summary>
        /// Pairs one pooled projectile with the Used flag that FetchBullet sets and
        /// ResetBulletIndex clears.
        /// </summary>
        public class AmmoTaken
        {
            public bool Used = false;

            private AmmoStorageProjectile projectile;

            public AmmoTaken(AmmoStorageProjectile projectile)
            {
                this.projectile = projectile;
                this.Used = false;
            }

            public AmmoStorageProjectile AmmoProjectile
            {
                get
                {
                    return projectile;
                }
            }

            public void Unload()
            {
                projectile.Remove();
            }
        }

        /// <summary>
        /// Each value is also the first index into ammo and previouslyUsedAmmo, and Count sizes
        /// both arrays, so a new type must sit before Count.
        /// </summary>
        public enum ProjectileTypes
        {
            Laser = 0,
            Bullet = 1,
            Grenade = 2,
            EnemyGrenade = 3,
            Count = 4
        }

        private const int BulletCount = 50;

        /// <summary>
        /// Per type, the slot index where the next FetchBullet scan starts.
        /// </summary>
        private int[] previouslyUsedAmmo = new int[(int)ProjectileTypes.Count];
        private AmmoTaken[,] ammo = new AmmoTaken[(int)ProjectileTypes.Count, BulletCount];
        // these bullets will all be UNLOADED when a new mission starts! So be sure to dequeue and dispose of them before!
        private Vault.Scene.Model laserModel;

        public AmmoStorage()
        {
            laserModel = new LaserModel("LaserModel", 0.3f, new Vector4(0, 1, 0, 1), Arena.Renderer);
        }

        public void RemoveModels()
        {
            if (laserModel != null)
            {
                Arena.Scene.Remove(laserModel);
            }
        }

        /// <summary>
        /// Calls Remove on every projectile built so far; slots are null before the first restart
        /// and are skipped.
        /// </summary>
        private void Unload()
        {
            for (int j = 0; j < ((int)ProjectileTypes.Count); j++)
            {
                for (int i = 0; i < BulletCount; i++)
                {
                    if (ammo[j, i] != null)
                    {
                        ammo[j, i].Unload();
                    }
                }
            }
        }

        public void RestartAmmoStorage()
        {
            Unload();

            if (laserModel != null)
            {
                Arena.Scene.Add(laserModel);
            }

            for (int j = 0; j < ((int)ProjectileTypes.Count); j++)
            {
                for (int i = 0; i < BulletCount; i++)
                {
                    // Matches raw indices to the enum (0 Laser, 1 Bullet, 2 Grenade, 3
                    // EnemyGrenade); each projectile is given its slot index i.
                    if (j == 0)
                    {
                        ammo[j, i] = new AmmoTaken(new StorageLaser((LaserModel)laserModel, i));
                    }
                    else if (j == 3)
                    {
                        ammo[j, i] = new AmmoTaken(new StorageEnemyGrenade(ProjectileTypes.EnemyGrenade, i));
                    }
                    else if (j == 1)
                    {
                        ammo[j, i] = new AmmoTaken(new StorageBullet(i));
                    }
                    else if (j == 2)
                    {
                        ammo[j, i] = new AmmoTaken(new StorageGrenade(i));
                    }
                }
                previouslyUsedAmmo[j] = 0;
            }
        }

        /// <summary>
        /// listIndex must be 0..49 and the slot must already be built by RestartAmmoStorage.
        /// </summary>
        public void ResetBulletIndex(ProjectileTypes type, int listIndex)
        {
            ammo[(int)type, listIndex].Used = false;
        }

        public AmmoStorageProjectile FetchBullet(ProjectileTypes type)
        {
            // Once the cursor reaches 49 it goes back to 0, so slot 49 is handed out only by a
            // scan that began below it.
            if (previouslyUsedAmmo[(int)type] >= (BulletCount - 1))
            {
                // Continue rotating in cannon via setting back lastUsedBullet to first index if more than 49 entities are active at a time
                // Risk getting entity, because they could be in the middle of an event.
                previouslyUsedAmmo[(int)type] = 0;
            }

            // Scans from the cursor to the end without wrapping: with the cursor at 10 and slots
            // 10..49 all Used, it returns null even if slot 3 is free.
            for (int i = previouslyUsedAmmo[(int)type]; i < BulletCount; i++)
            {
                if (ammo[(int)type, i].Used == false)
                {
                    ammo[(int)type, i].Used = true;
                    previouslyUsedAmmo[(int)type] = i + 1;
                    return ammo[(int)type, i].AmmoProjectile;
                }
            }

            return null;
        }
    }
}
