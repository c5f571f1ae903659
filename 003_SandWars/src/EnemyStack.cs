/*
 * Pre-builds a fixed pool of enemies for each enemy type and hands out free ones on request. The
 * constructor fills a table of constructor delegates indexed by EnemyTypes, then gives each type
 * an EnemyStackObject that creates its enemies parked at (0, 0, -100) and marked unused. Find
 * resets the first unused enemy of the requested type and returns it, or returns null when every
 * enemy of that type is in use. Restart kills any enemies still in use and replaces every pooled
 * instance with a fresh one.
 */
using Vault;
using Vault.Scene;

namespace SandWars
{
    public class EnemyStack
    {
        /// <summary>
        /// Both arrays are indexed by (int)EnemyTypes, so each type passed to Find must cast to a
        /// value below this count, or the lookup throws IndexOutOfRangeException.
        /// </summary>
        private const int NumTypes = 7;

        private SpawnConstructors[] mConstructors;
        private EnemyStackObject[] mBuffer;

        public EnemyStack()
        {
            // The static delegate fields further down are initialised before any instance
            // constructor runs, so they already hold their lambdas when they are copied here.
            mConstructors = new SpawnConstructors[NumTypes];
            // The GrassHopper slot uses ConstructBlueFly, which builds a GrassHopperNormal.
            mConstructors[(int)EnemyTypes.GrassHopper]          = ConstructBlueFly;
            mConstructors[(int)EnemyTypes.Spitter]          = ConstructSpitter;
            mConstructors[(int)EnemyTypes.Crawler]    = ConstructCrawlerNormal;
            mConstructors[(int)EnemyTypes.CrawlerBaseAttack] = ConstructCrawlerNormalAttackBase;
            mConstructors[(int)EnemyTypes.Hider]            = ConstructHider;
            mConstructors[(int)EnemyTypes.Collector] = ConstructCrawlerCollector;
            mConstructors[(int)EnemyTypes.OlMightyBasterd]  = ConstructOlMightyBasterd;

            mBuffer = new EnemyStackObject[NumTypes];
            // These are the pool sizes: 12 grasshoppers, 13 of each of the other five types and a
            // single OlMightyBasterd. While that one is in use, a second Find for it returns null.
            mBuffer[(int)EnemyTypes.GrassHopper]                = new EnemyStackObject(mConstructors[(int)EnemyTypes.GrassHopper], 12);
            mBuffer[(int)EnemyTypes.Spitter]                = new EnemyStackObject(mConstructors[(int)EnemyTypes.Spitter], 13);
            mBuffer[(int)EnemyTypes.Crawler]          = new EnemyStackObject(mConstructors[(int)EnemyTypes.Crawler], 13);
            mBuffer[(int)EnemyTypes.CrawlerBaseAttack]    = new EnemyStackObject(mConstructors[(int)EnemyTypes.CrawlerBaseAttack], 13);
            mBuffer[(int)EnemyTypes.Hider]                  = new EnemyStackObject(mConstructors[(int)EnemyTypes.Hider], 13);
            mBuffer[(int)EnemyTypes.Collector]       = new EnemyStackObject(mConstructors[(int)EnemyTypes.Collector], 13);
            mBuffer[(int)EnemyTypes.OlMightyBasterd]        = new EnemyStackObject(mConstructors[(int)EnemyTypes.OlMightyBasterd], 1);
        }

        public void Restart()
        {
            for (int i = 0; i < NumTypes; ++i)
            {
                mBuffer[i].Restart(mConstructors[i]);
            }
        }

        public AiEnemy Find(EnemyTypes type)
        {
            return mBuffer[(int)type].Find(type);
        }

        private delegate AiEnemy SpawnConstructors(Vector3 position);

        private class EnemyStackObject
        {
            private int amount;
            private AiEnemy[] aiEnemies;

            public EnemyStackObject(SpawnConstructors constructor, int amount)
            {
                aiEnemies = new AiEnemy[amount];
                this.amount = amount;
                for (int i = 0; i < amount; ++i)
                {
                    // Every pooled enemy is built at the same spot, z = -100, and it is not
                    // repositioned here.
                    aiEnemies[i] = constructor(new Vector3(0f, 0f, -100f));
                    aiEnemies[i].ECondition.Used = false;
                }
            }

            public AiEnemy Find(EnemyTypes type)
            {
                for (int i = 0; i < amount; ++i)
                {
                    // This is a linear scan from index 0, and the first clear Used flag wins. Find
                    // does not set Used itself.
                    if (!aiEnemies[i].ECondition.Used)
                    {
                        aiEnemies[i].RestartEnemy(type);
                        return aiEnemies[i];
                    }
                }
                return null;
            }

            public void Restart(SpawnConstructors constructor)
            {
                for (int i = 0; i < amount; ++i)
                {
                    // Enemies still marked as used get InstaKill before their slot is overwritten
                    // with a new instance. Unused ones are simply replaced.
                    if (aiEnemies[i].ECondition.Used)
                    {
                        aiEnemies[i].InstaKill();
                    }
                    aiEnemies[i] = constructor(new Vector3(0f, 0f, -100f));
                    aiEnemies[i].ECondition.Used = false;
                }
            }
        }

        // Below are all Constructions !

        private static SpawnConstructors ConstructBlueFly = delegate(Vector3 position) { return new GrassHopperNormal(position); };
        /// <summary>
        /// Each constructor just wraps the matching enemy class's position constructor. Find later
        /// restores the enemy's state through RestartEnemy.
        /// </summary>
        private static SpawnConstructors ConstructSpitter = delegate(Vector3 position) { return new Spitter(position); };
        private static SpawnConstructors ConstructCrawlerNormal = delegate(Vector3 position) { return new CrawlerNormal(position); };
        private static SpawnConstructors ConstructCrawlerNormalAttackBase = delegate(Vector3 position) { return new CrawlerNormalAttackBase(position); };
        private static SpawnConstructors ConstructHider = delegate(Vector3 position) { return new Hider(position); };
        private static SpawnConstructors ConstructCrawlerCollector = delegate(Vector3 position) { return new CrawlerCollector(position); };
        private static SpawnConstructors ConstructOlMightyBasterd = delegate(Vector3 position) { return new OlMightyBasterd(position); };
    }
}
