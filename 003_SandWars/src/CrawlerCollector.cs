/*
 * Sets up the collector crawler. The constructor picks a random base speed and thrust and builds a
 * pair of upgrade stats whose life values depend on whether one or two players are in the arena.
 * It then applies those stats and fetches the collector state machine. Killing it removes its
 * basics and drops a cash orb at its body position.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Media;

using Vault;
using EnemyUpgrade = SandWars.EnemyLevel.EnemyUpgrade;

namespace SandWars
{
    public class CrawlerCollector : Crawler
    {
        public CrawlerCollector(Vector3 position) : base(position, EnemyTypes.Collector, 8, 2.5f)
        {
            if (Arena.Players.PlayerCount == 1)
            {
                // The second UpgradeInfo raises speed and thrust by 45 over the first. With any
                // player count other than 1 or 2, Upgrade keeps whatever value it held before this
                // constructor body ran.
                float speed = Arena.Random.Next(8, 12);
                float thrust = Arena.Random.Next(6, 12);

                this.Upgrade = new EnemyUpgrade(new EnemyUpgrade.UpgradeInfo()
                {
                    Life = 2f,
                    Speed = speed,
                    Thrust = thrust,
                }, new EnemyUpgrade.UpgradeInfo()     
                {
                    Life = 5f,
                    Speed = speed + 45f,
                    Thrust = thrust + 45f
                });
            }
            else if (Arena.Players.PlayerCount == 2)
            {
                float speed = Arena.Random.Next(8, 12);
                float thrust = Arena.Random.Next(6, 12);

                this.Upgrade = new EnemyUpgrade(new EnemyUpgrade.UpgradeInfo()
                {
                    Life = 3f,
                    Speed = speed,
                    Thrust = thrust,
                }, new EnemyUpgrade.UpgradeInfo()
                {
                    Life = 6.5f,
                    Speed = speed + 45f,
                    Thrust = thrust + 45f
                });
            }

            // Must run after Upgrade is assigned, since it reads from it.
            UpgradeEachLevel();

            fsm = FsmHelper.FSMFetch(EnemyTypes.Collector, this);
        }

        public override void UpgradeEachLevel()
        {
            // Life is truncated to an int, so 6.5 becomes 6.
            SetLife((int)Upgrade.Life());
            SetSpeedVariables(Upgrade.Speed(), Upgrade.Thrust());
        }

        /// <summary>
        /// Kill this instance.
        /// </summary>
        public override void Kill()
        {
            RemoveBasics();
            DropCrystal();
        }

        /// <summary>
        /// Drops the crystal.
        /// </summary>
        public override void DropCrystal()
        {
            Arena.AssetManager.SpawnChosenItem(AllItems.CashOrb, EBody.Position);
        }
    }
}
