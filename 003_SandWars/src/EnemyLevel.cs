/*
 * Holds the wave counts and current wave index as static state, and builds per-wave enemy life,
 * speed and thrust tables that are looked up by Current. MaxWaves and the three level wave counts
 * must be set before an EnemyUpgrade is constructed, because the arrays are sized and banded from
 * them.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using DalbeNo.Graphics;

namespace SandWars
{
    public static class EnemyLevel
    {
        public static int MaxWaves;
        public static int Level1Waves;
        public static int Level2Waves;
        public static int Level3Waves;
        public static int Current = 0;
        public class EnemyUpgrade
        {
            private float[] life;
            private float[] speed;
            private float[] trust;

            public struct UpgradeInfo
            {
                public float Life;
                public float Speed;
                public float Thrust;
            }

            /// <summary>
            /// Fills the waves in bands. Indexes 0 to 2 copy current; from index 3 up to
            /// Level1Waves, life is fixed at current plus a fifth of one step, while thrust and
            /// speed grow linearly. Later bands add lifeInc and i*factorInc to the values at index
            /// Level1Waves-1. Slots from the sum of the three level counts up to MaxWaves stay 0.
            /// </summary>
            public EnemyUpgrade(UpgradeInfo current, UpgradeInfo max)
            {
                life = new float[MaxWaves];
                speed = new float[MaxWaves];
                trust = new float[MaxWaves];

                // How much life does an enemy have (increases with level)
                float lifeInc = 3.2f;
                float factorInc = 0.025f;

                if (Arena.Players.PlayerCount == 2)
                {
                    lifeInc = 4.8f;
                    factorInc = 0.025f;
                }


                // Level 1
                for (int i = 0; i < 3; i++)
                {
                    life[i] = current.Life;
                    speed[i] = current.Speed;
                    trust[i] = current.Thrust;
                }



                // Level 2
                int level2Begin = Level1Waves;
                // One step is the gap to max spread over MaxWaves. For example, thrust going from
                // 2 to 10 over 20 waves gives 0.4, so wave 3 gets 3.2.
                float newSpeedInc = (max.Speed - current.Speed) / MaxWaves;
                float newThrustInc = (max.Thrust - current.Thrust) / MaxWaves;
                float newLifeInc = (max.Life - current.Life) / MaxWaves;

                for (int i = 3; i < level2Begin; i++)
                {
                    life[i] = current.Life + 0.2f*newLifeInc;
                    trust[i] = newThrustInc * i + current.Thrust;
                    speed[i] = newSpeedInc * i + current.Speed;
                }

                // Third Level
                int level3Begin = Level1Waves + Level2Waves;

                if (Arena.Players.PlayerCount == 1)
                {
                    // lifeInc compounds across bands. One player gets 3.2, then 4.16, then 5.408;
                    // two players get 4.8, then 7.68, then 13.824.
                    lifeInc *= 1.3f;
                }
                else
                {
                    lifeInc *= 1.6f;
                }

                for (int i = level2Begin; i < level3Begin; i++)
                {
                    life[i] = life[level2Begin - 1] + lifeInc;
                    trust[i] = trust[level2Begin - 1] + i*factorInc;
                    speed[i] = speed[level2Begin - 1] + i * factorInc;
                }

                // Forth Level 
                int level4Begin = Level1Waves + Level2Waves + Level3Waves;

                if (Arena.Players.PlayerCount == 1)
                {
                    lifeInc *= 1.3f;
                }
                else
                {
                    lifeInc *= 1.8f;
                }

                for (int i = level3Begin; i < level4Begin; i++)
                {
                    life[i] = life[level2Begin - 1] + lifeInc;
                    trust[i] = trust[level2Begin - 1] + i * factorInc;
                    speed[i] = speed[level2Begin - 1] + i * factorInc;
                }
            }

            public float Life()
            {
                // Current must be below MaxWaves, or the lookup throws.
                return life[Current];
            }

            public float Thrust()
            {
                return trust[Current];
            }

            public float Speed()
            {
                return speed[Current];
            }
        }
    }
}
