/*
 * Spawns enemies by type from pooled instances and resets spawn state between games. CreateEnemy
 * indexes the mSpawns delegate table by the EnemyTypes value, and each entry calls FindAndAdd.
 * FindAndAdd takes an enemy of that type from EnemyStack, places it, counts it in
 * EnemySpawn.SpawnCount and registers it with collision and the scene. Updates, mission data and
 * level changes go to SpawnCoordinator.
 */
using Vault;
using Vault.Scene;
using DalbeNo.Graphics;
using Microsoft.Xna.Framework.Content;

namespace SandWars
{
    public class EnemyManager
    {
        private AiEnemy enemy;
        Renderer mRenderer;
        SpawnCoordinator mCoordinator;
        EnemyStack mEnemyStack;
        /// <summary>
        /// The delegate table has eight slots indexed by EnemyTypes. CreateEnemy calls a slot
        /// directly, so only types given an entry here can be passed to it.
        /// </summary>
        public EnemyManager()
        {
            mRenderer = Arena.Renderer;
            mCoordinator = new SpawnCoordinator(this);
            Creation.BuildModels(Arena.Content);
            mSpawns = new SpawnEnemy[8];
            mSpawns[(int)EnemyTypes.Crawler] = SpawnCrawlerNormal;
            mSpawns[(int)EnemyTypes.CrawlerBaseAttack] = SpawnCrawlerNormalBase;
            mSpawns[(int)EnemyTypes.Hider] = SpawnCrawlerHide;
            mSpawns[(int)EnemyTypes.Spitter] = SpawnCrawlerRhino;
            mSpawns[(int)EnemyTypes.Collector] = SpawnCrawlerCollector;
            mSpawns[(int)EnemyTypes.GrassHopper] = SpawnGrassHopper;

            mSpawns[(int)EnemyTypes.OlMightyBasterd] = SpawnBossOlMightyBasterd;
            FsmHelper.InitFsmLoad();
            mEnemyStack = new EnemyStack();
        }

        /// <summary>
        /// Uses the enemy field as scratch space. When EnemyStack.Find returns null the spawn is
        /// dropped: nothing is positioned, added or counted. Otherwise the entity position and its
        /// group's local position are both set to the same point.
        /// </summary>
        private void FindAndAdd(EnemyTypes type, Vector3 position, int currentCave)
        {
            enemy = mEnemyStack.Find(type);
            if (enemy != null)
            {
                enemy.Position(position);
                enemy.group.Local.Position = position;
                enemy.CurrentCave = currentCave;
                AddToScene(enemy);
            }
        }
        private void SpawnCrawlerNormal(Vector3 position, int currentCave)
        {
            FindAndAdd(EnemyTypes.Crawler, position, currentCave);
        }
        private void SpawnCrawlerNormalBase(Vector3 position, int currentCave)
        {
            FindAndAdd(EnemyTypes.CrawlerBaseAttack, position, currentCave);
        }
        private void SpawnCrawlerCollector(Vector3 position, int currentCave)
        {
            FindAndAdd(EnemyTypes.Collector, position, currentCave);
        }
        private void SpawnCrawlerHide(Vector3 position, int currentCave)
        {
            FindAndAdd(EnemyTypes.Hider, position, currentCave);
        }
        private void SpawnCrawlerRhino(Vector3 position, int currentCave)
        {
            FindAndAdd(EnemyTypes.Spitter, position, currentCave);
        }
        private void SpawnBossOlMightyBasterd(Vector3 position, int currentCave)
        {
            FindAndAdd(EnemyTypes.OlMightyBasterd, position, currentCave);
        }
        private void SpawnGrassHopper(Vector3 position, int currentCave)
        {
            FindAndAdd(EnemyTypes.GrassHopper, position, currentCave);
        }
        public void SpawnBossHelper(EnemyTypes type)
        {
            mCoordinator.SpawnBossHelper(type);
        }

        /// <summary>
        /// Example: CreateEnemy(p, EnemyTypes.Hider, 2) looks up mSpawns[(int)EnemyTypes.Hider],
        /// which is SpawnCrawlerHide, and that calls FindAndAdd(EnemyTypes.Hider, p, 2).
        /// </summary>
        public void CreateEnemy(Vector3 position, EnemyTypes type, int caveNumber)
        {
            mSpawns[(int)type](position, caveNumber);
        }

        delegate void SpawnEnemy(Vector3 position, int currentCave);

        SpawnEnemy[] mSpawns;

        /// <summary>
        /// Increments the static EnemySpawn.SpawnCount, then registers the enemy with God as a
        /// dynamic collider and adds its group to Arena.Scene.
        /// </summary>
        static void AddToScene(AiEnemy enemy)
        {
            EnemySpawn.SpawnCount++;
            God.Add(enemy, CollisionType.Dynamic);
            Arena.Scene.Add(enemy.group);
        }

        /// <summary>
        /// Restart, NextLevel and Unload differ only in which coordinator method they call. Each
        /// one zeroes SpawnCount and restarts the enemy stack.
        /// </summary>
        public void Restart()
        {
            EnemySpawn.SpawnCount = 0;
            mCoordinator.Restart();
            mEnemyStack.Restart();
        }

        public void NextLevel()
        {
            EnemySpawn.SpawnCount = 0;
            mCoordinator.NextLevel();
            mEnemyStack.Restart();
        }

        public void Unload()
        {
            EnemySpawn.SpawnCount = 0;
            mCoordinator.Unload();
            mEnemyStack.Restart();
        }

        public void Update(float elapsedSeconds)
        {
            mCoordinator.Update(elapsedSeconds);
        }

        public void AddMissionData(MissionTester.EnemyData eData)
        {
            mCoordinator.AddCurrentSpawners(eData);
        }

        /// <summary>
        /// Adds worth times the player's multiplier to the player's score and returns the new
        /// total. A non-player owner scores 0 and changes nothing. Example: score 100, worth 10 and
        /// multiplier 3 give 130.
        /// </summary>
        public static long CalcScore(long worth, Entity owner)
        {
            if (owner.Type() == EntityType.Player)
            {
                Player player = (Player)owner;
                return player.Score += (worth * player.Multiplier);
            }
            return 0;
        }

        public SpawnCoordinator SpawnCoordinator
        {
            get { return mCoordinator; }
        }
    }
}
