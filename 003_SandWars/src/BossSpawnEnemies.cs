/*
 * Boss state that spawns a short burst of helper enemies. OnEnter surfaces the boss, clears the
 * HasFired flag and resets the counters. On the first Update after entering, if six or more
 * enemies are already active, HasFired is set and nothing spawns. Otherwise one helper of a random
 * type from the four listed spawns with a sound every 0.2 seconds of Update time, and HasFired is
 * set once six have spawned. OnExit lifts the animation constraint and returns the worm to its
 * default animation.
 */
using System;
using Vault;

namespace SandWars
{
    public class BossSpawnEnemies : FSMState
    {
        int[] SpawnableEnemies;
        int MaxHelpers()
        {
            // With NumberToSpawn at 6, this cap is 12 - 6 = 6 active enemies.
            return 12 - NumberToSpawn;
        }

        int NumberToSpawn = 6;
        bool checkOnce = true;

        const float ResetSpawnTimer = 0.2f;
        int numberSpawned;
        float spawnEnemiesTimer = ResetSpawnTimer;

        public BossSpawnEnemies(AiEnemy actor)
            : base(actor)
        {
            SpawnableEnemies = new int[] { (int)EnemyTypes.Crawler, (int)EnemyTypes.Hider, (int)EnemyTypes.Spitter, (int)EnemyTypes.GrassHopper };
        }

        public override void OnEnter()
        {
            numberSpawned = 0;
            spawnEnemiesTimer = ResetSpawnTimer;
            ((SubmergableEnemy)Actor).Submerged(false);
            ((BossCharacter)Actor).SetBossFlag(BossStates.HasFired, false);
            
            var actor = ((Worm)Actor);
            actor.PlayAnimationUntil("Take 001", 100);

            checkOnce = true;

        }

        public override void Update(float deltaTime)
        {
            if(checkOnce)
            {
                checkOnce = false;
                // The active-enemy search runs once per entry into the state, because OnEnter sets
                // checkOnce back to true.
                if(God.SearchActiveEnemies(deltaTime) >= MaxHelpers())
                {
                    ((BossCharacter)Actor).SetBossFlag(BossStates.HasFired, true);
                    return;
                }
            }

            var actor = ((Worm)Actor);
            
            spawnEnemiesTimer -= deltaTime;
            if (spawnEnemiesTimer < 0)
            {
                 Arena.SoundManager.PlaySound(SoundCue.BossSpawnEnemy, false);
                spawnEnemiesTimer = ResetSpawnTimer;
                int n = Arena.Random.Next(SpawnableEnemies.Length);
                Arena.EnemyManager.SpawnBossHelper((EnemyTypes)SpawnableEnemies[n]);
                numberSpawned++;

                if (numberSpawned >= NumberToSpawn)
                {
                    ((BossCharacter)Actor).SetBossFlag(BossStates.HasFired, true);
                }
            }
        }

        public override void OnExit()
        {
            var actor = ((Worm)Actor);
            actor.NoAnimationConstraint();
            actor.PlayAnimation("Default");
        }
    }
}
