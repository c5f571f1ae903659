/*
 * Holds per-level upgrade prices in an array sized by maxLevel. Flamer, GrenadeLauncher and Laser
 * each get 25, 90 and 180 in the WeaponItemCosts Cost1 to Cost3 slots, so maxLevel must cover
 * those indices. Any other upgrade keeps all zeros. Cost reads a slot directly, so its index must
 * lie between 0 and maxLevel - 1.
 */
using Vault;
using Vault.Scene;
using DalbeNo.Graphics;


namespace SandWars
{
    public class UpgradeCosts
    {
        int[] mCosts;
        public UpgradeCosts(SelectableUpgrades upgrade, int maxLevel)
        {
            mCosts = new int[maxLevel];
            
            if (upgrade == SelectableUpgrades.Flamer)
            {
                mCosts[(int)WeaponItemCosts.Cost1] = 25;
                mCosts[(int)WeaponItemCosts.Cost2] = 90;
                mCosts[(int)WeaponItemCosts.Cost3] = 180;
              
            }
            if (upgrade == SelectableUpgrades.GrenadeLauncher)
            {
                mCosts[(int)WeaponItemCosts.Cost1] = 25;
                mCosts[(int)WeaponItemCosts.Cost2] = 90;
                mCosts[(int)WeaponItemCosts.Cost3] = 180;

            }
            
            if (upgrade == SelectableUpgrades.Laser)
            {
                mCosts[(int)WeaponItemCosts.Cost1] = 25;
                mCosts[(int)WeaponItemCosts.Cost2] = 90;
                mCosts[(int)WeaponItemCosts.Cost3] = 180;
            }
        }
       
        public int Cost(int index)
        {
            return mCosts[index];
        }
    }
}
