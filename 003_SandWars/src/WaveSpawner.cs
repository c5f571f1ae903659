/*
 * Spawns enemies one at a time into spawn areas in round-robin order. Areas holds every known
 * area. ResetAreas copies them into the current list and restarts at the first. NextMission
 * empties the current list, so a spawn needs ResetAreas or SetStartAreas first. Each SpawnWave
 * places one enemy at a random point in the current area and then moves to the next area.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Vault;
using Vault.Scene;

namespace SandWars
{
    public class WaveSpawner
    {
        List<SpawnArea> mAreas = new List<SpawnArea>();
        List<SpawnArea> mCurrentAreas = new List<SpawnArea>();

        private EnemyManager mEnemyManager;
        private int currentCave;

        public WaveSpawner(EnemyManager manager)
        {
            mEnemyManager = manager;
        }

        public void ResetAreas()
        {
            currentCave = 0;
            mCurrentAreas.Clear();
            SetStartAreas();
        }

        public void NextMission()
        {
            currentCave = 0;
            mCurrentAreas.Clear();
        }

        public void SetStartAreas()
        {
            // Appends without clearing, so calling it after ResetAreas lists each area twice.
            AddAreas();
        }

        private void AddAreas()
        {
            for (int i = 0; i < mAreas.Count; i++)
            {
                mCurrentAreas.Add(mAreas[i]);
            }
        }

        public void SpawnWave(EnemyTypes type)
        {
            SpawnInCurrentCaves(type);
        }

        public List<SpawnArea> Areas
        {
            get
            {
                return mAreas;
            }
        }

        private void SpawnInCurrentCaves(EnemyTypes type)
        {
            SpawnArea currentArea = mCurrentAreas[currentCave];
            // Next returns 0 up to one below diffX truncated to int: min.x 10 and diffX 5.7 give x
            // between 10 and 14.
            float randomX = (float)currentArea.min.x + (float)Arena.Random.Next((int)currentArea.diffX);
            float randomY = (float)currentArea.min.y + (float)Arena.Random.Next((int)currentArea.diffY);
            mEnemyManager.CreateEnemy(new Vector3(randomX, randomY, 0), type, currentCave);
            // Moves to the next area, going back to 0 after the last one, and passes the area
            // index to CreateEnemy.
            if ((currentCave + 1) < mCurrentAreas.Count)
            {
                currentCave++;
            }
            else
            {
                currentCave = 0;
            }
        }
    }
}
