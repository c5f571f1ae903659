/*
 * Runs wave progression for a war round. Update counts down a spawn timer and asks LevelWaves
 * which enemy type to spawn. When LevelWaves reports the wave spent through the ref flag, Update
 * waits until no enemies are active. It then either opens the shop or starts an objective and
 * advances, or, on the last wave, ends the war once objectives are done. AddCurrentSpawners turns
 * tagged map events into spawn areas and cave target points, removing them from the event list.
 * EnemyLevel.Current moves with the wave counter, so enemy stats follow the wave in progress.
 * Restart picks its starting value by game mode.
 */
using System;
using System.Collections.Generic;
using DalbeNo.Graphics;
using Vault;

namespace SandWars
{
    public class WaveMaster
    {
        #region Fields
        private int mCurrentWave;
        /// <summary>
        /// Mission counter, raised by NextLevel and passed to LevelWaves to choose the wave set.
        /// </summary>
        private int mWarWave;
        private Waves.LevelWaves current;
        private WaveSpawner mWaveSpawner;
        private float mSpawnTimer;
        /// <summary>
        /// Set through CurrentType's ref argument when the current wave has no spawns left; the
        /// next-wave logic then runs.
        /// </summary>
        private bool nextWave;
        #endregion

        #region Properties
        public int CurrentWave
        {
            get { return mCurrentWave; }
        }
        public int TotalWaves
        {
            get { return current.TotalWaves; }
        }
        public WaveSpawner WaveSpawner
        {
            get { return mWaveSpawner; }
        }
        #endregion 

        #region Constructor
        public WaveMaster(EnemyManager enemyManager)
        {
            mWaveSpawner = new WaveSpawner(enemyManager);
            SetCurrent();
        }
        #endregion

        #region Methods

        public void SetNextWave()
        {
            current.CreateWaves(mWarWave);
        }

        public void Restart()
        {
            mCurrentWave = 0;
            mWaveSpawner.ResetAreas();
            // The game mode sets the starting stat index: WarDrill at 0, WarSurvivor after the
            // level-1 waves, WarGather after levels 1 and 2. Other modes keep the current value.
            if (Arena.WarZone.Type == GameModeType.WarDrill)
            {
                EnemyLevel.Current = 0;
            }
            else if (Arena.WarZone.Type == GameModeType.WarSurvivor)
            {
                EnemyLevel.Current = EnemyLevel.Level1Waves;
            }
            else
            if (Arena.WarZone.Type == GameModeType.WarGather)
            {
                EnemyLevel.Current = EnemyLevel.Level1Waves + EnemyLevel.Level2Waves;
            }
            nextWave = false;
            current.Restart();
        }

        /// <summary>
        /// Advances the mission and builds its waves from the new mWarWave.
        /// </summary>
        public void NextLevel()
        {
            mWaveSpawner.NextMission();
            mCurrentWave = 0;
            mWarWave++;
            SetNextWave();
            nextWave = false;
        }

        //Making sure all varibles are clean at the end of a round, so the next round will load propperly
        public void Unload()
        {
            mCurrentWave = 0;
            EnemyLevel.Current = 0;
            mEnemies.Clear();
            mWaveSpawner.Areas.Clear();
        }

        public void SetCurrent()
        {
            // Reads the area count at call time, so the constructor's call sees the spawner's
            // areas as they stand right after construction.
            current = new Waves.LevelWaves(mWaveSpawner.Areas.Count, mWarWave);
        }

        public enum SpawnSelections { AllSpawn, SpawnInCaves, Last };
        //Go trough all the possible events and find spawn events, then add them to the Wave spawner
        public void AddCurrentSpawners(MissionTester.EnemyData eData)
        {
            mWaveSpawner.Areas.Clear();

            // The index moves only when nothing was removed, because removal shifts later events
            // down. With [A (WarZone), B], A is removed at 0 and B is then checked at 0.
            for (int i = 0; i < Arena.Event.AllEvents().Count; )
            {
                MissionTester.EventData.Event current = Arena.Event.AllEvents()[i];
                if (current.Tag.Contains("WarZone"))
                {
                    AddEvent(current);
                }
                else
                {
                    bool flag = false;
                    // Tags such as First…Destination map by position to AiTargetSpawnPositions
                    // slots 0 to 3.
                    for (int ii = 0; ii < caveSpawnSearch.Length; ii++)
                    {
                        string searchString = caveSpawnSearch[ii] + "Destination";
                        if (current.Tag.Contains(searchString))
                        {
                            flag = true;
                            // Box centre: Min (0,0,0) and Max (10,4,0) give (5,2).
                            Vector3 v = (current.Max - current.Min) / 2;
                            v = current.Min + v;
                            Arena.EnemyManager.SpawnCoordinator.AiTargetSpawnPositions[ii] = new Vault.Vector2(v.x, v.y);
                            Arena.Event.AllEvents().Remove(current);
                            break;
                        }
                    }
                    if (!flag)
                    {
                        i++;
                    }
                }
            }
            // Runs after every area is added, so the start areas are chosen from the full set.
            mWaveSpawner.SetStartAreas();
        }

        private void AddEvent(MissionTester.EventData.Event current)
        {
            mWaveSpawner.Areas.Add(new SpawnArea(current.Min, current.Max, current.Tag));
            Arena.Event.AllEvents().Remove(current);
        }

        public void Update(float elapsedSeconds)
        {
            //Checking for enemy spawn
            mSpawnTimer -= elapsedSeconds;

            #region Check For Next Wave
            if (nextWave)
            {
                #region War End
                // With five waves, index 4 is the last, since 4 + 1 >= 5. The war ends only when
                // no enemies are active and no objective is active.
                if (mCurrentWave + 1 >= current.NumWaves())
                {
                    mSpawnTimer = current.CurrentWaveTime(mCurrentWave);
                    int numOfEnemies = God.SearchActiveEnemies(elapsedSeconds);
                    if (numOfEnemies <= 0)
                    {
                        if (!Arena.AssetManager.ObjectiveManager.ActiveObjects())
                            Level.WarIsOn = false;
                    }
                }
                #endregion
                #region Next Wave
                else if (current.CurrentWaitTime(mCurrentWave, elapsedSeconds))
                {
                    // Looks ahead one wave to decide whether the shop opens before it.
                    bool shop = current.CurrentWaveShop(mCurrentWave + 1);
                    if (shop)
                    {
                        mSpawnTimer = current.CurrentWaveTime(mCurrentWave);
                        int numOfEnemies = God.SearchActiveEnemies(elapsedSeconds);
                        if (numOfEnemies <= 0)
                        {
                            bool StartObjective = current.CurrentWaveObjective(mCurrentWave + 1);
                            if (StartObjective)
                            {
                                Arena.AssetManager.ObjectiveManager.StartObjective = true;
                            }
                            // Before a shop wave the objective is only flagged, while the other
                            // branch starts it at once.
                            Level.ShopLevel = true;
                            PrepareForNextWave();
                            nextWave = false;
                        }
                    }
                    else
                    {
                        mSpawnTimer = current.CurrentWaveTime(mCurrentWave);
                        int numOfEnemies = God.SearchActiveEnemies(elapsedSeconds);
                        if (numOfEnemies <= 0)
                        {
                            bool StartObjective = current.CurrentWaveObjective(mCurrentWave + 1);
                            if (StartObjective)
                            {
                                Arena.AssetManager.ObjectiveManager.StartNewObjective();
                            }
                            PrepareForNextWave();
                            nextWave = false;
                        }
                    }
                }
                #endregion
            }
            #endregion
            #region Spawn Monsters 
            // Spawns only when the timer has run out and at most 10 enemies are active: 10 + 1 <
            // 12 spawns, 11 does not. A capped spawn keeps the timer negative, so it retries next
            // frame.
            if (mSpawnTimer < 0 && (God.SearchActiveEnemies(elapsedSeconds) + 1 < 12))
            {
                EnemyTypes currentType = current.CurrentType(mCurrentWave, ref nextWave);
                if (!nextWave)
                {

                    mWaveSpawner.SpawnWave(currentType);
                }
                // Reset even when nothing spawned, which also paces the end-of-wave checks.
                mSpawnTimer = current.CurrentWaveTime(mCurrentWave);
            }

            #endregion
        }
        /// <summary>
        /// Raises both the wave counter and EnemyLevel.Current, so the stat index stays in step
        /// with the wave; GC.Collect forces a full collection at each wave change.
        /// </summary>
        public void PrepareForNextWave()
        {
            Arena.SoundManager.PlaySound(SoundCue.NextWave, false);
            mCurrentWave++;
            current.Restart();
            GC.Collect();
            EnemyLevel.Current++;
            nextWave = false;
        }
        #endregion

        #region More Fields
        /// <summary>
        /// Positions match the AiTargetSpawnPositions slots, which must hold at least four entries.
        /// </summary>
        private String[] caveSpawnSearch = { "First", "Second", "Third", "Fourth" };
        private List<MissionTester.EnemyData.Enemy> mEnemies = new List<MissionTester.EnemyData.Enemy>();
        #endregion
    }
}
