using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Stubs;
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
            // zone 3, whose third wave is a shop wave: DPadRight skips a zone and RightShoulder a wave (the developer keys)
            for (int zone = 2; zone <= 3; zone++)
            {
                GameDriver.Press(Buttons.DPadRight, () => WarNow == WarState.CharacterScreen, "the zone " + zone + " briefing");
                GameDriver.Press(Buttons.A, () => GameDriver.InPlay, "zone " + zone);
            }
            var waves = Arena.EnemyManager.SpawnCoordinator.WaveMaster;
            GameDriver.Tap(Buttons.RightShoulder);
            Assert.Equal(1, waves.CurrentWave);
            // clear the second wave as it comes: the wave master then opens the shop
            GameDriver.StepUntil(() => { foreach (var e in EnemyTests.Enemies()) e.InstaKill(); return WarNow == WarState.Shop; }, 300, "the shop");
            Assert.Equal(2, waves.CurrentWave);
            Player fly = Arena.Players.Player(0);
            fly.Crystals = 40;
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

            // the flamer's flames fly off from its muzzle: when it stops firing, none stays at the fly
            VirtualGamePad.SetSticks(Vector2.Zero, new Vector2(1, 0));
            GameDriver.Step(30);
            VirtualGamePad.SetSticks(Vector2.Zero, Vector2.Zero);
            GameDriver.Step(5);
            var flames = GameDriver.Dynamic().OfType<Flame>().Where(f => f.Owner == fly).ToList();
            Assert.NotEmpty(flames);
            Assert.All(flames, f => Assert.True(new Vector2(f.Position().x - fly.Position().x, f.Position().y - fly.Position().y).Length() > 2));
            GameDriver.QuitWar();
        }
    }
}
