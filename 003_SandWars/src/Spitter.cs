/*
 * Defines the spitting crawler, which also carries a countdown value and a fired flag through its
 * TimerEnemy and FiringEnemy members. Its constructor picks a random speed and thrust and builds
 * upgrade stats that depend on whether one or two players are present. It then applies those
 * stats, starts the timer at 1.5 and fetches the spitter state machine.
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
    public class Spitter : Crawler, TimerEnemy, FiringEnemy
    {
        private const float ResetGeneralTimer = 1.5f;

        private float generalTimer;
        private bool hasFired;

        public void SetFiring(bool trueFalse)
        {
            hasFired = trueFalse;
        }

        public bool HasFired()
        {
            return hasFired;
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
        /// Returns only the reset amount and leaves generalTimer alone; a caller must pass the
        /// value to SetEnemyTimer to restart the countdown.
        /// </summary>
        public float ResetEnemyTimer()
        {
            return ResetGeneralTimer;
        }

        /// <summary>
        /// The position is copied into a new Vector3, component by component, before it reaches the
        /// base constructor.
        /// </summary>
        public Spitter(Vector3 position)
            : base(new Vector3(position.x, position.y, position.z), EnemyTypes.Spitter, 15, 2.5f)
        {
            if (Arena.Players.PlayerCount == 1)
            {
                float speed = Arena.Random.Next(12, 18);
                float thrust = Arena.Random.Next(7, 12);

                // The second UpgradeInfo adds 32 to speed and thrust. If the player count is
                // neither 1 nor 2, Upgrade keeps whatever value it held before this body ran.
                this.Upgrade = new EnemyUpgrade(new EnemyUpgrade.UpgradeInfo()
                {
                    Life = 1.8f,
                    Speed = speed,
                    Thrust = thrust,
                }, new EnemyUpgrade.UpgradeInfo()
                {
                    Life = 4.2f,
                    Speed = speed + 32,
                    Thrust = thrust + 32
                });
            }
            else if (Arena.Players.PlayerCount == 2)
            {
                float speed = Arena.Random.Next(12, 18);
                float thrust = Arena.Random.Next(7, 12);

                this.Upgrade = new EnemyUpgrade(new EnemyUpgrade.UpgradeInfo()
                {
                    Life = 3.5f,
                    Speed = speed,
                    Thrust = thrust,
                }, new EnemyUpgrade.UpgradeInfo()
                {
                    Life = 5.5f,
                    Speed = speed + 32f,
                    Thrust = thrust + 32f
                });
            }

            UpgradeEachLevel();
            
            generalTimer = ResetGeneralTimer;
            hasFired = false;

            fsm = FsmHelper.FSMFetch(EnemyTypes.Spitter, this);
        }

        public override void UpgradeEachLevel()
        {
            // Life is truncated to an int: 1.8 becomes 1 and 4.2 becomes 4.
            SetLife((int)Upgrade.Life());
            SetSpeedVariables(Upgrade.Speed(), Upgrade.Thrust());
        }
    }
}
