/*
 * Runs the weapon shop, which works through seven boxes per player. A static collection loads
 * three levels of three weapon models once and keeps two sets of them. The shop object moves a
 * cursor over the boxes from keyboard and gamepad input, spends crystals on upgrades, switches the
 * player's gun and picks the box textures to draw. UpdateScrolling is the per-frame entry point:
 * it applies moves, acts on a confirm press, then sets CurrentWeapon from the cursor and the
 * player's upgrade levels. A weapon level of 0 means not owned and 3 means fully upgraded.
 */
using DalbeNo.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Media;
using Vault;
using Vector2 = Vault.Vector2;
namespace SandWars
{
    static class WeaponModelCollection
    {
        /// <summary>
        /// Holds two model sets: slot 0 is loaded from content and slot 1 is built from it in
        /// Clone. The array stays null until Load runs, so Get needs Load to have been called
        /// first.
        /// </summary>
        static WeaponModelInstance[] instances;

        public static WeaponModelInstance Get(int index)
        {
            return instances[index];
        }

        /// <summary>
        /// Only indices 1 to 3 are filled, one per weapon level, and index 0 is never set. Each
        /// loaded group gets RotateLocal with pi and the axis (0,1,0).
        /// </summary>
        static void LoadLasers()
        {
            instances[0].lasers[1] = Arena.Content.Load<FbxGroup>("Shop/LaserLvl1");
            instances[0].lasers[2] = Arena.Content.Load<FbxGroup>("Shop/LaserLvl2");
            instances[0].lasers[3] = Arena.Content.Load<FbxGroup>("Shop/LaserLvl3");

            for (int i = 1; i < 4; i++)
                instances[0].lasers[i].Local.RotateLocal(MathHelper.Pi, 0, 1, 0);
        }

        static void LoadGrenadeLaunchers()
        {
            instances[0].grenadeLaunchers[1] = Arena.Content.Load<FbxGroup>("Shop/GrenadeLvl1");
            instances[0].grenadeLaunchers[2] = Arena.Content.Load<FbxGroup>("Shop/GrenadeLvl2");
            instances[0].grenadeLaunchers[3] = Arena.Content.Load<FbxGroup>("Shop/GrenadeLvl3");

            for (int i = 1; i < 4; i++)
                instances[0].grenadeLaunchers[i].Local.RotateLocal(MathHelper.Pi, 0, 1, 0);
        }

        static void LoadFlamers()
        {
            instances[0].flameThrowers[1] = Arena.Content.Load<FbxGroup>("Shop/FlamerLvl1");
            instances[0].flameThrowers[2] = Arena.Content.Load<FbxGroup>("Shop/FlamerLvl2");
            instances[0].flameThrowers[3] = Arena.Content.Load<FbxGroup>("Shop/FlamerLvl3");

            for (int i = 1; i < 4; i++)
                instances[0].flameThrowers[i].Local.RotateLocal(MathHelper.Pi, 0, 1, 0);
        }

        public static void Load()
        {
            // The null check means loading happens only on the first call; later shop objects
            // reuse the same two sets.
            if (instances == null)
            {
                instances = new WeaponModelInstance[] { new WeaponModelInstance(), new WeaponModelInstance() };

                LoadLasers();
                LoadGrenadeLaunchers();
                LoadFlamers();
                // Clone has to come after the three loaders because it reads the groups they put
                // in slot 0.
                Clone();
            }
        }

        static void Clone()
        {
            // Each slot-1 group is a new FbxGroup built from the matching slot-0 group, so the two
            // players' previews use different group objects.
            for (int i = 1; i < 4; i++)
            {
                instances[1].lasers[i] = new FbxGroup(instances[0].lasers[i]);
                instances[1].grenadeLaunchers[i] = new FbxGroup(instances[0].grenadeLaunchers[i]);
                instances[1].flameThrowers[i] = new FbxGroup(instances[0].flameThrowers[i]);
            }
        }
    }


    public class PlayerShopUpgrade
    {
        /// <summary>
        /// Values 0 to 3 are the right-hand column: three equip boxes and the exit box. Values 4 to
        /// 6 are the left-hand buy boxes in the same weapon order, so adding or subtracting 4 moves
        /// between a weapon's equip box and its buy box. Count gives the array sizes and the wrap
        /// modulus.
        /// </summary>
        public enum ShopSelectPositions
        {
            SelectLaser,
            SelectFlamer,
            SelectGrenade,
            ExitShop,
            BuyLaser,
            BuyFlamer,
            BuyGrenade,
            Count
        }
        /// <summary>
        /// Row 0 is the laser, row 1 the flamer and row 2 the grenade launcher; column c holds the
        /// box for level c+1.
        /// </summary>
        private Texture2D[,] shopBoxes;

        private Texture2D exitBox;
        private Texture2D emptyBox;
        private Texture2D upgradesAllOut;

        private UpgradeDetails[] upgradeDetails;

        private UpgradeCosts[] upgradeCosts;

        public Vector2[] ChoosePosition { get; private set; }

        private ShopSelectPositions current;

        public Vault.Scene.Group CurrentWeapon{ get; private set; }

        /// <summary>
        /// The index into this array is the same value that is passed as the player index to
        /// Arena.Players.Player.
        /// </summary>
        private WeaponModelInstance[] weaponModels = new WeaponModelInstance[2];

        /// <summary>
        /// Read from the level-1 flamer model when the shop is built, then given to every model
        /// chosen by UpdateCurrentWeapon, so all previewed weapons share one orientation.
        /// </summary>
        public Matrix3x3 FetchOrientation { get; private set; }

        public ShopSelectPositions CurrentSelect
        {
            get { return current; }
        }


        public PlayerShopUpgrade()
        {
            // FullWindow is read after SetFullWindow, and the right-hand column is placed 140 px
            // in from its width.
            Arena.Draw.SetFullWindow();
            int windowWidth = Arena.Draw.FullWindow.Width;
            int windowHeight = Arena.Draw.FullWindow.Height;

            // The cursor starts on the laser buy box, and ResetForNextPlayer puts it back there.
            current = ShopSelectPositions.BuyLaser;

            // Both columns use rows 100 px apart starting at y 60, so laser, flamer and grenade
            // line up across the columns; the exit box sits lower, at y 530.
            ChoosePosition = new Vector2[(int)ShopSelectPositions.Count];
            ChoosePosition[(int)ShopSelectPositions.SelectLaser] = new Vector2(windowWidth - 140, 60);
            ChoosePosition[(int)ShopSelectPositions.SelectFlamer] = new Vector2(windowWidth - 140, 160);
            ChoosePosition[(int)ShopSelectPositions.SelectGrenade] = new Vector2(windowWidth - 140, 260);
            ChoosePosition[(int)ShopSelectPositions.ExitShop] = new Vector2(windowWidth - 140, 530);
            ChoosePosition[(int)ShopSelectPositions.BuyLaser] = new Vector2(45, 60);
            ChoosePosition[(int)ShopSelectPositions.BuyFlamer] = new Vector2(45, 160);
            ChoosePosition[(int)ShopSelectPositions.BuyGrenade] = new Vector2(45, 260);

            upgradeDetails = new UpgradeDetails[(int)ShopSelectPositions.Count];
            for (int i=0;i<upgradeDetails.Length;i++)
                upgradeDetails[i] = new UpgradeDetails((ShopSelectPositions)i);

            upgradeCosts = new UpgradeCosts[3]; //how many upgradable weapons
            for (int i = 0; i < upgradeCosts.Length; i++)
                upgradeCosts[i] = new UpgradeCosts((SelectableUpgrades)i, 3);

            // LoadWeapons must run before FetchOrientation is read, because the flamer model comes
            // from the loaded collection.
            LoadWeapons();

            FetchOrientation = weaponModels[0].flameThrowers[1].Local.Orientation;
            LoadGraphics();
        }

        public void LoadWeapons()
        {
            WeaponModelCollection.Load();
            weaponModels[0] = WeaponModelCollection.Get(0);
            weaponModels[1] = WeaponModelCollection.Get(1);
        }

        public void ResetForNextPlayer()
        {
            current = ShopSelectPositions.BuyLaser;
        }

        private void LoadGraphics()
        {
            shopBoxes = new Texture2D[3,3];

            shopBoxes[0,0] = Arena.Content.Load<Texture2D>("ShopTextures//shop-Laser1Box");
            shopBoxes[0,1] = Arena.Content.Load<Texture2D>("ShopTextures//shop-Laser2Box");
            shopBoxes[0,2] = Arena.Content.Load<Texture2D>("ShopTextures//shop-Laser3Box");
            shopBoxes[1,0] = Arena.Content.Load<Texture2D>("ShopTextures//shop-Flamer1Box");
            shopBoxes[1,1] = Arena.Content.Load<Texture2D>("ShopTextures//shop-Flamer2Box");
            shopBoxes[1,2] = Arena.Content.Load<Texture2D>("ShopTextures//shop-Flamer3Box");
            shopBoxes[2,0] = Arena.Content.Load<Texture2D>("ShopTextures//shop-Grenade1Box");
            shopBoxes[2,1] = Arena.Content.Load<Texture2D>("ShopTextures//shop-Grenade2Box");
            shopBoxes[2,2] = Arena.Content.Load<Texture2D>("ShopTextures//shop-Grenade3Box");

            exitBox = Arena.Content.Load<Texture2D>("ShopTextures//shop-NoWeaponBox");
            emptyBox = exitBox;
            upgradesAllOut = Arena.Content.Load<Texture2D>("ShopTextures//shop-UpgradesAllOutBox");
        }

        /// <summary>
        /// Callers pass the player's current level, so the cost is for the next step up. At level 3
        /// nothing is left to buy and -1 is returned.
        /// </summary>
        public int UpgradeCost(SelectableUpgrades selectableUpgrade, int level)
        {
            if (level < 3) //level goes from 0 to 3
                return upgradeCosts[(int)selectableUpgrade].Cost(level);
            else
                return -1;
        }

        /// <summary>
        /// Returns the text for whichever box the cursor is on; level is passed through to that
        /// box's details.
        /// </summary>
        public string[] Details(int level)
        {
            return upgradeDetails[(int)current].FecthInformation(level);
        }

        /// <summary>
        /// Returns true only when the exit box was confirmed this frame.
        /// </summary>
        public bool Update(int index)
        {
            return UpdateScrolling(index);
        }

        private void Next()
        {
            Move(1);
        }
        private void Previous()
        {
            Move(-1);
        }
        /// <summary>
        /// Left jumps from the right-hand equip column to the same weapon's buy box on the left,
        /// for example SelectFlamer (1) + 4 = BuyFlamer (5). On ExitShop nothing happens.
        /// </summary>
        private void Left()
        {
            if (current>=ShopSelectPositions.SelectLaser && current <=ShopSelectPositions.SelectGrenade)
            Move(4);
        }
        private void Right()
        {
            // From a buy box, subtracting 4 returns to the same weapon's equip box; in the
            // right-hand column this press does nothing.
            if (current>=ShopSelectPositions.BuyLaser && current <=ShopSelectPositions.BuyGrenade)
            Move(-4);
        }
        /// <summary>
        /// Every move plays the jump sound, then the cursor wraps within the seven positions. Down
        /// from BuyGrenade gives (6+1+7)%7 = 0, which is SelectLaser. Up from SelectLaser gives
        /// (0-1+7)%7 = 6. Adding max keeps the sum non-negative, since C# % keeps a negative sign.
        /// </summary>
        private void Move(int direction)
        {
            Arena.SoundManager.PlaySound(SoundCue.MenuJump, false);
            int max = (int)ShopSelectPositions.Count;
            current = (ShopSelectPositions)(((int)current + direction + max) % max);
        }

        public Vector2 GetBoxPosition(int index)
        {
            return ChoosePosition[index];
        }

        /// <summary>
        /// A buy box shows the level to be bought: an owned level L picks column L, so level 0
        /// shows the level-1 box and level 3 shows the all-out box. An equip box shows the owned
        /// level in column L-1, or the empty box when L is 0. The index is a ShopSelectPositions
        /// value, and any other value returns null.
        /// </summary>
        public Texture2D GetCurrentBox(int index, int buyer)
        {
            switch((ShopSelectPositions)index)
            {
                case ShopSelectPositions.BuyFlamer:
                    int flamerLevel = Arena.Players.Player(buyer).Upgrades.GetWeaponLevel(SelectableUpgrades.Flamer);

                    if (flamerLevel == 3)
                        return upgradesAllOut;

                    return shopBoxes[1, flamerLevel];

                case ShopSelectPositions.BuyGrenade:
                    int grenadeLevel = Arena.Players.Player(buyer).Upgrades.GetWeaponLevel(SelectableUpgrades.GrenadeLauncher);

                    if (grenadeLevel == 3)
                        return upgradesAllOut;

                    return shopBoxes[2, grenadeLevel];

                case ShopSelectPositions.BuyLaser:
                    int laserLevel = Arena.Players.Player(buyer).Upgrades.GetWeaponLevel(SelectableUpgrades.Laser);

                    if (laserLevel == 3)
                        return upgradesAllOut;

                    return shopBoxes[0, laserLevel];

                case ShopSelectPositions.ExitShop:
                    return exitBox;

                case ShopSelectPositions.SelectFlamer:
                    int flamerLevelForSelect = Arena.Players.Player(buyer).Upgrades.GetWeaponLevel(SelectableUpgrades.Flamer);
                    if (flamerLevelForSelect == 0) return emptyBox;

                    return shopBoxes[1, flamerLevelForSelect-1];

                case ShopSelectPositions.SelectGrenade:

                    int grenadeLevelForSelect = Arena.Players.Player(buyer).Upgrades.GetWeaponLevel(SelectableUpgrades.GrenadeLauncher);
                    if (grenadeLevelForSelect == 0) return emptyBox;

                    return shopBoxes[2, grenadeLevelForSelect-1];

                case ShopSelectPositions.SelectLaser:
                    int laserLevelForSelect = Arena.Players.Player(buyer).Upgrades.GetWeaponLevel(SelectableUpgrades.Laser);
                    if (laserLevelForSelect == 0) return emptyBox;

                    return shopBoxes[0, laserLevelForSelect-1];
                default:
                    return null;
            }
        }

        /// <summary>
        /// Acts on the box under the cursor for this player. An equip box switches the gun only
        /// when the weapon is owned and not already held, and a buy box takes crystals and raises
        /// the level. Only the exit box returns true, which ends this player's turn in the shop.
        /// </summary>
        private bool MenuItemChosen(int buyer)
        {
            CurrentWeapon=null;
            // Crystals is cast to int before the price comparisons below.
            int crystals = (int)Arena.Players.Player(buyer).Crystals;
            switch (current)
            {
                case ShopSelectPositions.SelectLaser:

                    //I've added a check so you cannot select the laser while you are carrying it. This is because you would think
                    //you had a level 0 laser because that menu item shows an empty box, yet you'd still be able to fire level 1. If you've
                    //already got a level one yes it would still be selectable because the level 0 isn't a weapon to switch to

                    if (Arena.Players.Player(buyer).Upgrades.GetWeaponLevel(SelectableUpgrades.Laser)>0 && Arena.Players.Player(buyer).Gun.CurrentWeapon!=Weapons.Laser)
                   {
                       Arena.Players.Player(buyer).Gun.Switch(Weapons.Laser);
                       Arena.SoundManager.PlaySound(SoundCue.ShopEquip, false);
                   }
                    break;
                case ShopSelectPositions.SelectFlamer:
                    if (Arena.Players.Player(buyer).Upgrades.GetWeaponLevel(SelectableUpgrades.Flamer) > 0) //0 means there isn't a weapon, until you buy it you won't have it to select
                    {
                        if (Arena.Players.Player(buyer).Gun.CurrentWeapon != Weapons.Flamer)
                        {
                            Arena.Players.Player(buyer).Gun.Switch(Weapons.Flamer);
                            Arena.SoundManager.PlaySound(SoundCue.ShopEquip, false);
                        }
                    }
                    else
                        Arena.SoundManager.PlaySound(SoundCue.Denied, true);
                    break;
                case ShopSelectPositions.SelectGrenade:
                    if (Arena.Players.Player(buyer).Upgrades.GetWeaponLevel(SelectableUpgrades.GrenadeLauncher) > 0)
                    {
                        if (Arena.Players.Player(buyer).Gun.CurrentWeapon != Weapons.GrenadeLauncher)
                        {
                            Arena.Players.Player(buyer).Gun.Switch(Weapons.GrenadeLauncher);
                            Arena.SoundManager.PlaySound(SoundCue.ShopEquip, false);
                        }
                    }
                    else
                        Arena.SoundManager.PlaySound(SoundCue.Denied, true);
                    break;
                case ShopSelectPositions.ExitShop: //it's called exit becasue it's the first empty box
                    // Sets the gun to the owned level of the weapon it holds. The Weapons value is
                    // cast straight to SelectableUpgrades, so the two enums need the same number
                    // for each weapon.
                    Arena.Players.Player(buyer).Gun.ChangeLevel(Arena.Players.Player(buyer).Upgrades.GetWeaponLevel((SelectableUpgrades)Arena.Players.Player(buyer).Gun.CurrentWeapon));
                    //it's not crashing, so long as you have a weapon, because I am not allowing it to select anything
                    //but a weapon you already have- so it will exit levelUp if your current weapon is empty
                    return true;
                case ShopSelectPositions.BuyLaser:

                    int laserCost = UpgradeCost(SelectableUpgrades.Laser, Arena.Players.Player(buyer).Upgrades.GetWeaponLevel(SelectableUpgrades.Laser));

                    // The level < 3 test is what blocks buying a maxed weapon: UpgradeCost gives
                    // -1 there, which would pass the cost check whenever crystals is -1 or more.
                    if (laserCost <= crystals && Arena.Players.Player(buyer).Upgrades.GetWeaponLevel(SelectableUpgrades.Laser) < 3)
                    {
                        Arena.SoundManager.PlaySound(SoundCue.ShopBuyUpgrade, false);

                        Arena.Players.Player(buyer).Crystals -= laserCost;
                        Arena.Players.Player(buyer).Upgrades.GainLevel(SelectableUpgrades.Laser);
                    }
                    else
                        Arena.SoundManager.PlaySound(SoundCue.Denied, true);
                    break;

                case ShopSelectPositions.BuyFlamer:
                    int flamerCost = UpgradeCost(SelectableUpgrades.Flamer, Arena.Players.Player(buyer).Upgrades.GetWeaponLevel(SelectableUpgrades.Flamer));

                    if (flamerCost <= crystals && Arena.Players.Player(buyer).Upgrades.GetWeaponLevel(SelectableUpgrades.Flamer) < 3)
                    {
                        Arena.SoundManager.PlaySound(SoundCue.ShopBuyUpgrade, false);
                        Arena.Players.Player(buyer).Crystals -= flamerCost;
                        Arena.Players.Player(buyer).Upgrades.GainLevel(SelectableUpgrades.Flamer);
                    }
                    else
                        Arena.SoundManager.PlaySound(SoundCue.Denied, true);
                    break;

                case ShopSelectPositions.BuyGrenade:
                    int grenadeCost = UpgradeCost(SelectableUpgrades.GrenadeLauncher, Arena.Players.Player(buyer).Upgrades.GetWeaponLevel(SelectableUpgrades.GrenadeLauncher));

                    if (grenadeCost <= crystals && Arena.Players.Player(buyer).Upgrades.GetWeaponLevel(SelectableUpgrades.GrenadeLauncher) < 3)
                    {
                        Arena.SoundManager.PlaySound(SoundCue.ShopBuyUpgrade, false);

                        Arena.Players.Player(buyer).Crystals -= grenadeCost;
                        Arena.Players.Player(buyer).Upgrades.GainLevel(SelectableUpgrades.GrenadeLauncher);
                    }
                    else
                        Arena.SoundManager.PlaySound(SoundCue.Denied, true);
                    break;
            }

            return false;
        }

        /// <summary>
        /// Picks the preview model for the cursor box: an equip box shows the owned level and a buy
        /// box shows the next level. The exit box, an unowned flamer or grenade launcher, and a
        /// maxed buy box fall back to the gun the player holds. For example, flamer level 2 on
        /// BuyFlamer previews flameThrowers[3]. The chosen model then gets FetchOrientation.
        /// </summary>
        private void UpdateCurrentWeapon(int playerIndex)
        {
            CurrentWeapon = null;
            // playerIndex selects both the model set and the player whose levels are read.
            WeaponModelInstance playerModels = weaponModels[playerIndex];
            switch (current)
            {
                case ShopSelectPositions.SelectLaser:
                    CurrentWeapon = playerModels.lasers[Arena.Players.Player(playerIndex).Upgrades.GetWeaponLevel(SelectableUpgrades.Laser)];
                    break;

                case ShopSelectPositions.SelectFlamer:
                    if (Arena.Players.Player(playerIndex).Upgrades.GetWeaponLevel(SelectableUpgrades.Flamer) > 0)
                    {
                        CurrentWeapon = playerModels.flameThrowers[Arena.Players.Player(playerIndex).Upgrades.GetWeaponLevel(SelectableUpgrades.Flamer)];
                    }
                    else
                        ShowPlayerAttached(playerIndex);
              
                    break;

                case ShopSelectPositions.SelectGrenade:
                    if (Arena.Players.Player(playerIndex).Upgrades.GetWeaponLevel(SelectableUpgrades.GrenadeLauncher) > 0)
                    {
                        CurrentWeapon = playerModels.grenadeLaunchers[Arena.Players.Player(playerIndex).Upgrades.GetWeaponLevel(SelectableUpgrades.GrenadeLauncher)];
                    }
                    else
                        ShowPlayerAttached(playerIndex);
                
                    break;

                case ShopSelectPositions.ExitShop:
                    ShowPlayerAttached(playerIndex);
                    break;

                case ShopSelectPositions.BuyLaser:
                    int laserLevel = Arena.Players.Player(playerIndex).Upgrades.GetWeaponLevel(SelectableUpgrades.Laser);
                    if (laserLevel < 3)
                        CurrentWeapon = playerModels.lasers[laserLevel + 1];
                    else
                        ShowPlayerAttached(playerIndex);
                    break;

                case ShopSelectPositions.BuyFlamer:
                    int flamerLevel = Arena.Players.Player(playerIndex).Upgrades.GetWeaponLevel(SelectableUpgrades.Flamer);
                    if (flamerLevel < 3)
                        CurrentWeapon = playerModels.flameThrowers[flamerLevel + 1];
                    else
                        ShowPlayerAttached(playerIndex);
                    break;

                case ShopSelectPositions.BuyGrenade:

                    int grenadeLevel = Arena.Players.Player(playerIndex).Upgrades.GetWeaponLevel(SelectableUpgrades.GrenadeLauncher);
                    if (grenadeLevel < 3)
                        CurrentWeapon = playerModels.grenadeLaunchers[grenadeLevel + 1];
                    else
                        ShowPlayerAttached(playerIndex);

                    break;
            }

            CurrentWeapon.Local.Orientation = FetchOrientation;
        }

        /// <summary>
        /// Sets the shown model directly from a weapon and level, without reading the cursor or
        /// upgrades and without setting its orientation; weaponLevel indexes the model arrays,
        /// where only 1 to 3 are loaded.
        /// </summary>
        public void SetCurrent(int index, Weapons weapon, int weaponLevel)
        {
            CurrentWeapon = null;
            WeaponModelInstance playerModels = weaponModels[index];
            switch (weapon)
            {
                case Weapons.Laser:
                    CurrentWeapon = playerModels.lasers[weaponLevel];
                    break;

                case Weapons.Flamer:
                        CurrentWeapon = playerModels.flameThrowers[weaponLevel];
                            break;

                case Weapons.GrenadeLauncher:
                        CurrentWeapon = playerModels.grenadeLaunchers[weaponLevel];
                                break;
            }
        }

        /// <summary>
        /// Falls back to the model of the gun the player is holding, at the player's owned level
        /// for that weapon.
        /// </summary>
        private void ShowPlayerAttached(int playerIndex)
        {
            WeaponModelInstance playerModels = weaponModels[playerIndex];
            switch (Arena.Players.Player(playerIndex).Gun.CurrentWeapon)
            {
                case Weapons.Laser:
                    CurrentWeapon = playerModels.lasers[Arena.Players.Player(playerIndex).Upgrades.GetWeaponLevel(SelectableUpgrades.Laser)];
                    break;

                case Weapons.Flamer:
                        CurrentWeapon = playerModels.flameThrowers[Arena.Players.Player(playerIndex).Upgrades.GetWeaponLevel(SelectableUpgrades.Flamer)];
                    break;

                case Weapons.GrenadeLauncher:
                        CurrentWeapon = playerModels.grenadeLaunchers[Arena.Players.Player(playerIndex).Upgrades.GetWeaponLevel(SelectableUpgrades.GrenadeLauncher)];
                    break;
            }
        }
        /// <summary>
        /// buyer indexes the players and the model sets. playerIndex is the controller index stored
        /// for that player and is used only for the gamepad queries, while keyboard keys are read
        /// whatever the buyer.
        /// </summary>
        public bool UpdateScrolling(int buyer)
        {
            bool done = false;
            int playerIndex = (int)Arena.Players.PlayerInfo.Container[buyer].Index;

            // Up calls Previous because the rows in ChoosePosition run downward as the enum value
            // grows.
            if (Arena.Input.Pressed(Keys.Up))
                Previous();

            if (Arena.Input.Pressed(Keys.Down))
                Next();

            if (Arena.Input.Pressed(Keys.Left))
                Left();

            if (Arena.Input.Pressed(Keys.Right))
                Right();

            if (Arena.Input.Pressed(Keys.Enter))
                done = MenuItemChosen(buyer); //have to return out, so you can't change level against your will.

            if (Arena.Input.LeftAnalogUpPress(playerIndex) || Arena.Input.Pressed(playerIndex, Buttons.DPadUp))
                Previous();

            if (Arena.Input.LeftAnalogDownPress(playerIndex) || Arena.Input.Pressed(playerIndex, Buttons.DPadDown))
                Next();

            if (Arena.Input.LeftAnalogLeftPress(playerIndex) || Arena.Input.Pressed(playerIndex, Buttons.DPadLeft))
                Left();

            if (Arena.Input.LeftAnalogRightPress(playerIndex) || Arena.Input.Pressed(playerIndex, Buttons.DPadRight))
                Right();

            if (Arena.Input.Pressed(playerIndex, Buttons.A))
                done = MenuItemChosen(buyer);

            // Runs after input so the preview reflects any move, purchase or switch made this
            // frame.
            UpdateCurrentWeapon(buyer);

            return done;
        }
    }
}
