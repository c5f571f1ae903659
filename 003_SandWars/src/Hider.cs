/*
 * Crawler variant with a submerged flag and a countdown timer, exposed through the
 * SubmergableEnemy and TimerEnemy interfaces. The constructor draws a random base speed and thrust
 * and builds a two-level upgrade whose life values depend on the player count. It applies that
 * upgrade through UpgradeEachLevel and fetches the Hider state machine. UpgradeEachLevel also puts
 * the timer back to 10 seconds.
 */
using System;
using static DalbeNo.Collide;
using Microsoft.Xna.Framework.Graphics;
using SandWars;
using EnemyUpgrade = SandWars.EnemyLevel.EnemyUpgrade;
using Vault;

namespace SandWars
{
    public class Hider : Crawler, SubmergableEnemy, TimerEnemy
    {
        bool  submerged;
        const float ResetGeneralTimer = 10f;

        public void Submerged(bool submerge)
        {
            submerged = submerge;
        }

        public bool IsSubmerged()
        {
            return submerged;
        }

        public void SetEnemyTimer(float value)
        {
            generalTimer = value;
        }

        public float GetEnemyTimer()
        {
            return generalTimer;
        }

        /// <summary>
        /// Returns the reset value for callers to store through SetEnemyTimer; generalTimer itself
        /// is left unchanged.
        /// </summary>
        public float ResetEnemyTimer()
        {
            return ResetGeneralTimer;
        }

        private float generalTimer = 10f;

        public Hider(Vector3 position)
            : base(position, EnemyTypes.Hider, 12, 2.5f)
        {
            if (Arena.Players.PlayerCount == 1)
            {
                float speed, thrust;
                speed = Arena.Random.Next(13, 18);
                thrust = Arena.Random.Next(7, 12);

                EnemyUpgrade.UpgradeInfo upgrade1;

                upgrade1 = new EnemyUpgrade.UpgradeInfo();
                upgrade1.Life = 1.6f;
                upgrade1.Speed = speed;
                upgrade1.Thrust = thrust;


                EnemyUpgrade.UpgradeInfo upgrade2;

                upgrade2 = new EnemyUpgrade.UpgradeInfo();
                upgrade2.Life = 4.5f;
                // The second level reuses the same random draw plus 33, so speed 15 and thrust 9
                // become 48 and 42.
                upgrade2.Speed = speed + 33;
                upgrade2.Thrust = thrust + 33;

                Upgrade = new EnemyUpgrade(upgrade1, upgrade2);
            }
            else if (Arena.Players.PlayerCount == 2)
            {
                float speed, thrust;
                speed = Arena.Random.Next(13, 18);
                thrust = Arena.Random.Next(7, 12);

                EnemyUpgrade.UpgradeInfo upgrade1;

                upgrade1 = new EnemyUpgrade.UpgradeInfo();
                upgrade1.Life = 2f;
                upgrade1.Speed = speed;
                upgrade1.Thrust = thrust;


                EnemyUpgrade.UpgradeInfo upgrade2;

                upgrade2 = new EnemyUpgrade.UpgradeInfo();
                upgrade2.Life = 6.5f;
                upgrade2.Speed = speed + 33;
                upgrade2.Thrust = thrust + 33;

                Upgrade = new EnemyUpgrade(upgrade1, upgrade2);
            }
            // For a player count other than 1 or 2 no upgrade is built here, so Upgrade keeps
            // whatever value it already held.
            UpgradeEachLevel();
            generalTimer = ResetGeneralTimer;
            fsm = FsmHelper.FSMFetch(EnemyTypes.Hider, this);
        }

        public override void UpgradeEachLevel()
        {
            generalTimer = ResetGeneralTimer;
            // The int cast truncates fractional life, so 1.6 would become 1 and 4.5 would become
            // 4.
            SetLife((int)Upgrade.Life());
            SetSpeedVariables(Upgrade.Speed(), Upgrade.Thrust());
        }
    }
}
