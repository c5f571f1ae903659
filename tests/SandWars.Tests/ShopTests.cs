using Microsoft.Xna.Framework.Input;
using Xunit;
using static SandWars.Tests.ObjectiveTests;

namespace SandWars.Tests
{
    /// <summary>The shop between waves: PreShop -> Shop, buying weapon levels with crystals, equipping, back to the war.</summary>
    public class ShopTests
    {
        [Fact]
        public void AShopWaveLeadsToTheShopWhereLevelsAreBoughtDeniedAndEquipped()
        {
            GameDriver.ToWar();
            Player fly = Arena.Players.Player(0);
            fly.Crystals = 40;
            Level.ShopLevel = true;         // what WaveMaster does when a shop wave is next
            GameDriver.StepUntil(() => WarNow == WarState.Shop, 300, "the shop");
            var shop = Arena.Shop.ShopUpgrade;
            Assert.Equal(PlayerShopUpgrade.ShopSelectPositions.BuyLaser, shop.CurrentSelect);

            GameDriver.Tap(Buttons.A);      // laser level 2 costs 90: denied
            Assert.Equal(1, fly.Upgrades.GetWeaponLevel(SelectableUpgrades.Laser));
            Assert.Equal(40, fly.Crystals);

            GameDriver.Tap(Buttons.DPadDown);
            Assert.Equal(PlayerShopUpgrade.ShopSelectPositions.BuyFlamer, shop.CurrentSelect);
            GameDriver.Tap(Buttons.A);      // flamer level 1 for 25
            Assert.Equal(1, fly.Upgrades.GetWeaponLevel(SelectableUpgrades.Flamer));
            Assert.Equal(15, fly.Crystals);

            fly.Upgrades.SetLevel(SelectableUpgrades.GrenadeLauncher, 3);
            fly.Crystals = 1000;
            GameDriver.Tap(Buttons.DPadDown);
            GameDriver.Tap(Buttons.A);      // no fourth grenade launcher level
            Assert.Equal(3, fly.Upgrades.GetWeaponLevel(SelectableUpgrades.GrenadeLauncher));
            Assert.Equal(1000, fly.Crystals);

            GameDriver.Tap(Buttons.DPadUp);
            GameDriver.Tap(Buttons.DPadRight);
            Assert.Equal(PlayerShopUpgrade.ShopSelectPositions.SelectFlamer, shop.CurrentSelect);
            GameDriver.Tap(Buttons.A);      // equip the flamer
            GameDriver.Tap(Buttons.DPadDown);
            GameDriver.Tap(Buttons.DPadDown);
            Assert.Equal(PlayerShopUpgrade.ShopSelectPositions.ExitShop, shop.CurrentSelect);
            GameDriver.Press(Buttons.A, () => WarNow == WarState.War, "the war again");
            Assert.Equal(Weapons.Flamer, fly.Gun.CurrentWeapon);
            GameDriver.QuitWar();
        }
    }
}
