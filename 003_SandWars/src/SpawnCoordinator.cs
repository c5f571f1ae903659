/*
 * Sets up enemy spawning for a level and forwards per-frame and level calls to its WaveMaster.
 * When a level's spawners are added, it scans the global event list and turns events tagged for
 * the general spawn area, the dust area and boss spawns into SpawnArea values. It removes those
 * events from the list and copies the level's no-spawn circles. Boss areas are later chosen by
 * FindClosestBossSpawning.
 */
using System;
using System.Collections.Generic;
using MissionTester;
using Vault;

namespace SandWars
{
    public class SpawnCoordinator
    {
        WaveMaster mWaveMaster;
        const int NumberOfCaves = 4;
        int bossSpawnCount = 0;
        List<EnemyData.NoSpawnCircle> mCircles = new List<EnemyData.NoSpawnCircle>();
        Vector2[] aiTargetSpawnPositions = new Vector2[4];

        public SpawnCoordinator(EnemyManager enemyManager)
        {
            mWaveMaster = new WaveMaster(enemyManager);
            // Holds one boss area per cave, so at most four SpawnBoss events fit.
            AllowedBossSpawnings = new SpawnArea[NumberOfCaves];
        }

        #region Properties
        public SpawnArea AllowedSpawnArea { get; private set; }

        public SpawnArea[] AllowedBossSpawnings { get; private set; }

        public SpawnArea AllowedDustArea { get; private set; }

        public Vector2[] AiTargetSpawnPositions
        {
            get { return aiTargetSpawnPositions; }
            set { aiTargetSpawnPositions = value; }
        }

        public WaveMaster WaveMaster
        {
            get { return mWaveMaster; }
        }
        #endregion

        public void AddCurrentSpawners(EnemyData eData)
        {
            mWaveMaster.AddCurrentSpawners(eData);
            // Boss slots are refilled from index 0 on every call.
            bossSpawnCount = 0;

            #region Special Spawnings
            // i advances only when the current event is kept, because Remove shifts the next event
            // into slot i. If a tag appears more than once, the last general or dust area wins,
            // and a fifth SpawnBoss event raises an IndexOutOfRangeException.
            for (int i = 0; i < Arena.Event.AllEvents().Count; )
            {
                if (Arena.Event.AllEvents()[i].Tag == "AllowedSpawnArea")
                {
                    AllowedSpawnArea = new SpawnArea(
                        Arena.Event.AllEvents()[i].Min,
                        Arena.Event.AllEvents()[i].Max,
                        Arena.Event.AllEvents()[i].Tag);
                    Arena.Event.AllEvents().Remove(Arena.Event.AllEvents()[i]);
                }
                else if (Arena.Event.AllEvents()[i].Tag == "AllowedDustArea")
                {
                    AllowedDustArea = new SpawnArea(
                        Arena.Event.AllEvents()[i].Min,
                        Arena.Event.AllEvents()[i].Max,
                        Arena.Event.AllEvents()[i].Tag);
                    Arena.Event.AllEvents().Remove(Arena.Event.AllEvents()[i]);
                }
                else if (Arena.Event.AllEvents()[i].Tag == "SpawnBoss")
                {
                    AllowedBossSpawnings[bossSpawnCount++] = new SpawnArea(
                        Arena.Event.AllEvents()[i].Min,
                        Arena.Event.AllEvents()[i].Max,
                        Arena.Event.AllEvents()[i].Tag);
                    Arena.Event.AllEvents().Remove(Arena.Event.AllEvents()[i]);
                }
                else
                {
                    ++i;
                }
            }
            #endregion

            #region _NO_SPAWN_CIRCLE
            // Circles are appended, so repeated calls add to the ones already held.
            for (int i = 0; i < eData.Circles.Count; ++i)
            {
                mCircles.Add(new EnemyData.NoSpawnCircle(eData.Circles[i].Position, eData.Circles[i].Radii));
            }

            #endregion
        }

        /// <summary>
        /// When obstructed, a boss area is picked at random. Otherwise the area whose min corner
        /// gives the lowest Norm of its offset from the target is chosen, and on ties the earlier
        /// index is kept. Either way, the area's min corner is the point returned.
        /// </summary>
        public Vector3 FindClosestBossSpawning(Vector3 target, bool obstructed)
        {
            if (obstructed)
            {
                int index2 = Arena.Random.Next(AllowedBossSpawnings.Length);
                return AllowedBossSpawnings[index2].min;
            }
            else
            {
                float minSqDist = float.MaxValue;
                int closestIndex = 0;
                for (int i = 0; i < AllowedBossSpawnings.Length; i++)
                {
                    float sqDist = (target - AllowedBossSpawnings[i].min).Norm();
                    if (sqDist < minSqDist)
                    {
                        minSqDist = sqDist;
                        closestIndex = i;
                    }
                }
                return AllowedBossSpawnings[closestIndex].min;
            }
            
        }

        public void SpawnBossHelper(EnemyTypes type)
        {
            mWaveMaster.WaveSpawner.SpawnWave(type);
        }

        public void Update(float elapsedSeconds)
        {
            mWaveMaster.Update(elapsedSeconds);
        }

        public void NextLevel()
        {
            mWaveMaster.NextLevel();
        }

        public void Restart()
        {
            mWaveMaster.Restart();
        }

        public void Unload()
        {
            mWaveMaster.Unload();
        }

        public List<EnemyData.NoSpawnCircle> Circles
        {
            get { return mCircles; }
        }
    }
}
