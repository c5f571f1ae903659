/*
 * Holds one player's level for each of three weapons, stored at the slot given by the
 * SelectableUpgrades value cast to int. The laser starts at level 1, while the flamer and grenade
 * launcher start at 0, which the shop shows as not bought. GainLevel adds one with no upper bound,
 * and SetLevel overwrites the level.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace SandWars
{
    public class Upgrades
    {
        private UpgradableWeapon[] mUpgrades = new UpgradableWeapon[3];

        public Upgrades() 
        {
            mUpgrades[1] = new UpgradableWeapon(SelectableUpgrades.Flamer, 0);
            mUpgrades[2] = new UpgradableWeapon(SelectableUpgrades.GrenadeLauncher, 0);
            mUpgrades[0] = new UpgradableWeapon(SelectableUpgrades.Laser, 1);
        }

        public int GetWeaponLevel(SelectableUpgrades type)
        {
            // A type whose value lies outside 0..2 throws IndexOutOfRangeException.
            return mUpgrades[(int)type].GetCurrentLevel();
        }

        public void GainLevel(SelectableUpgrades type)
        {
            mUpgrades[(int)type].GainLevel();
        }

        public void SetLevel(SelectableUpgrades type, int level)
        {
            mUpgrades[(int)type].SetLevel(level);
        }

        /// <summary>
        /// Plain level counter for one weapon.
        /// </summary>
        class UpgradableWeapon
        {
            private SelectableUpgrades mWeaponType;
            private int mLevel;

            public UpgradableWeapon(SelectableUpgrades upgrade, int level)
            {
                mWeaponType = upgrade;
                mLevel = level;
            }

            public void GainLevel()
            {
                mLevel++;
            }

            public void SetLevel(int level)
            {
                mLevel = level;
            }

            public int GetCurrentLevel()
            {
                return mLevel;
            }
        }
    }
}
