/*
 * Gives the shop text for one selection at each of three upgrade levels. The constructor fills a
 * three-entry table from the selection. FecthInformation returns the text parts for a level, and
 * the caller indexes levels 0 to 2. In each entry the first part is an action label, followed by
 * one or two description lines.
 */
using System;

namespace SandWars
{
    public class UpgradeDetails
    {
        /// <summary>
        /// An entry holds the parts shown for one level, and their count varies between 2 and 3.
        /// </summary>
        struct Details
        {
            public String[] DetailParts;
        }

        /// <summary>
        /// A selection with no case below leaves every entry's DetailParts null.
        /// </summary>
        private Details[] details;

        public UpgradeDetails(PlayerShopUpgrade.ShopSelectPositions selections)
        {
            details = new Details[3];
            #region FetchLevelUpDetails
            switch (selections)
            {
                case PlayerShopUpgrade.ShopSelectPositions.SelectLaser:
                    details[0] = new Details { DetailParts = new []{ "Select", ""} };
                    details[1] = new Details { DetailParts = new[] { "Select", ""} };
                    details[2] = new Details { DetailParts = new[] { "Select", ""} };
                    break;
                case PlayerShopUpgrade.ShopSelectPositions.SelectFlamer:
                    details[0] = new Details { DetailParts = new[] { "Select", ""} };
                    details[1] = new Details { DetailParts = new[] { "Select", ""} };
                    details[2] = new Details { DetailParts = new[] { "Select", ""} };
                    break;
                case PlayerShopUpgrade.ShopSelectPositions.SelectGrenade:
                    details[0] = new Details { DetailParts = new[] { "Select", ""} };
                    details[1] = new Details { DetailParts = new[] { "Select", ""} };
                    details[2] = new Details { DetailParts = new[] { "Select", ""} };
                    break;
                // The exit entry has only empty parts, so it shows no text but keeps the same
                // two-part shape.
                case PlayerShopUpgrade.ShopSelectPositions.ExitShop:
                    details[0] = new Details { DetailParts = new[] { "", ""} };
                    details[1] = new Details { DetailParts = new[] { "", ""} };
                    details[2] = new Details { DetailParts = new[] { "", ""} };
                    break;
                case PlayerShopUpgrade.ShopSelectPositions.BuyLaser:
                    details[0] = new Details { DetailParts = new[] { "Buy", "You already have this daaa" } };
                    // Levels 1 and 2 have a third part that carries the description onto a second
                    // line.
                    details[1] = new Details { DetailParts = new[] { "Buy", "Fires 3 laser beams in different directions,", "does more damage" } };
                    details[2] = new Details { DetailParts = new[] { "Buy", "Fires 5 laser beams in different directions,", "does more damage" } };
                    break;
                case PlayerShopUpgrade.ShopSelectPositions.BuyFlamer:
                    details[0] = new Details { DetailParts = new[] { "Buy", "Average flame, Average damage" } };
                    details[1] = new Details { DetailParts = new[] { "Buy", "Longer flame, more damage" } };
                    details[2] = new Details { DetailParts = new[] { "Buy", "Even longer flame, even more damage" } };
                    break;
                case PlayerShopUpgrade.ShopSelectPositions.BuyGrenade:
                    details[0] = new Details { DetailParts = new[] { "Buy", "Fires one grenade, modest damage" } };
                    details[1] = new Details { DetailParts = new[] { "Buy", "Fires one grenade, larger explosion area" } };
                    details[2] = new Details { DetailParts = new[] { "Buy", "Fires one grenade, splits into three grenades" } };
                    break;
            }
            #endregion
        }

        /// <summary>
        /// A level outside 0 to 2 throws IndexOutOfRangeException, and an unhandled selection
        /// returns null.
        /// </summary>
        public String[] FecthInformation(int level)
        {
            return details[level].DetailParts;
        }
    }
}
