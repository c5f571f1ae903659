/*
 * Runs the between-rounds weapon shop, serving one buyer at a time through currentBuyer. Init
 * resets the per-player arrays, starts the shop sounds and strips each model's weaponDummy node.
 * The first Draw for a living buyer hooks DrawBackground and DrawForeground into the GUI, and
 * every Draw re-attaches the weapon ShopUpgrade points at and spins the model. Update asks
 * UpdateShop whether buying goes on; once it ends, ExitShop hands each living player their saved
 * weapon and Update returns WarState.War. UnloadShop unhooks the GUI handlers.
 */
using System;
using System.Collections.Generic;
using Vault;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using DalbeNo.Graphics;
using Vault.Scene;
using static DalbeNo.Collide;
using Vector2 = Vault.Vector2;
using Vector4 = Vault.Vector4;

namespace SandWars
{
    public class Shop
    {
        /// <summary>
        /// Per-player weaponDummy node of the player model; preview weapons are added to it and
        /// removed from it.
        /// </summary>
        Group[] weaponTag;
        /// <summary>
        /// Preview weapon currently hung on each player's tag, or null when there is none; Init
        /// replaces the array with one slot per buyer.
        /// </summary>
        Group[] currentWeapon = new Group[2];
        /// <summary>
        /// Weapon each buyer ends up with, written when a buyer finishes or when GetWeapon is
        /// called, and handed to the players in ExitShop.
        /// </summary>
        FbxGroup[] currentWeaponSaved = new FbxGroup[2];
        
        Texture2D background;
        Texture2D chooseBlip;
        Texture2D moneyIcon;

        SpriteFont currentFont;

        /// <summary>
        /// Digit textures shared by DrawMoney and DrawUpgradeCost; each of those calls replaces the
        /// list with a newly built one.
        /// </summary>
        List<Texture2D> showNumbers = new List<Texture2D>();

        int buyingPlayers, currentBuyer;
        /// <summary>
        /// Set once UpdateShop reports that the shop is over; it also stops AttachUpgrade from
        /// swapping the preview.
        /// </summary>
        bool exitShop;
        /// <summary>
        /// True from Init until the first Draw with a living buyer hooks the GUI layers, so the
        /// handlers are added once per Init.
        /// </summary>
        bool addLayers;

        public PlayerShopUpgrade ShopUpgrade;

        /// <summary>
        /// Turn of the displayed model, grown each Draw.
        /// </summary>
        float angle;

        /// <summary>
        /// Loads the shop textures through Arena.Content, so Arena's content manager must exist
        /// before a Shop is built.
        /// </summary>
        public Shop()
        {
            background = Arena.Content.Load<Texture2D>("ShopTextures//shopBakgrund");
            chooseBlip = Arena.Content.Load<Texture2D>("ShopTextures//shop-transparentBox");
            moneyIcon = Arena.Content.Load<Texture2D>("ShopTextures//shop-BlueDot");

            ShopUpgrade = new PlayerShopUpgrade();
        }

        /// <summary>
        /// Must run before each shop visit: it sets currentBuyer to 0 and sizes the per-player
        /// arrays to buyingPlayers, so indexes 0 to buyingPlayers - 1 are valid afterwards.
        /// </summary>
        public void Init(int buyingPlayers)
        {
            currentBuyer = 0;
            this.buyingPlayers = buyingPlayers;
            addLayers = true;
            
            currentWeapon = new Group[buyingPlayers];
            currentWeaponSaved = new FbxGroup[buyingPlayers];

            Arena.DustflyView.PrepareToDrawShop();

            Arena.SoundManager.StopAllSounds();
            Arena.SoundManager.soundCues[12].Stop(AudioStopOptions.Immediate);
            Arena.SoundManager.PlaySound(SoundCue.EnteringShopArea, true);
            Arena.SoundManager.PlaySound(SoundCue.MenuMusic, true);

            weaponTag = new Group[buyingPlayers];

            // Only players 0 and 1 get a weapon tag; for any higher index weaponTag stays null.
            // Each model needs a node named weaponDummy that is a Group, otherwise the loop below
            // dereferences null.
            for(int i = 0; i < buyingPlayers; i++)
            {
                if(i == 0)
                {
                    Vault.Scene.Find.ForEach(Arena.DustflyView.Player1.Model, "weaponDummy", node=>{weaponTag[i] = node as Group;});
                    // Removes children from the front one at a time until none remain, clearing
                    // any weapon left on the model.
                    while(weaponTag[i].Children.Count != 0)
                        weaponTag[i].Remove(weaponTag[i].Children[0]);
                }

                if(i == 1)
                {
                    Vault.Scene.Find.ForEach(Arena.DustflyView.Player2.Model, "weaponDummy", node => { weaponTag[i] = node as Group; });
                    while (weaponTag[i].Children.Count != 0)
                        weaponTag[i].Remove(weaponTag[i].Children[0]);
                }
            }

            // reset angle of turning shop
            angle = 0f;
            // Cleared so a new visit accepts buying again and lets AttachUpgrade swap previews.
            exitShop = false;
        }

        /// <summary>
        /// Subscribes the draw handlers to the GUI events; only Draw calls this, and only while
        /// addLayers is set.
        /// </summary>
        void AddLayers()
        {
            Arena.Renderer.Gui.Background += DrawBackground;
            Arena.Renderer.Gui.Foreground += DrawForeground;
        }

        /// <summary>
        /// Unsubscribes the handlers AddLayers added; without it, the next Init followed by a Draw
        /// would subscribe them a second time and draw the shop twice per frame.
        /// </summary>
        public void UnloadShop()
        {
            Arena.DustflyView.UnloadCharacters();

            Arena.Renderer.Gui.Background -= DrawBackground;
            Arena.Renderer.Gui.Foreground -= DrawForeground;
        }

        /// <summary>
        /// Returns true while buying goes on and false when the last buyer is done or dead. With
        /// two buyers: buyer 0 finishes, their weapon is saved, currentBuyer becomes 1 and true is
        /// returned; when buyer 1 finishes, their weapon is saved and false is returned.
        /// </summary>
        public bool UpdateShop()
        {
            // A dead buyer is skipped at once; if that buyer is the last one, the shop ends
            // without saving a weapon for them.
            if (Arena.Players.Player(currentBuyer).IsDead)
            {
                if (currentBuyer + 1 < buyingPlayers)
                {
                    currentBuyer++;
                    return true;
                }
                else
                    return false;
            }

            // A true result from ShopUpgrade.Update marks the current buyer as finished.
            if(ShopUpgrade.Update(currentBuyer))
            {
                if (currentBuyer + 1 < buyingPlayers)
                {
                    currentWeaponSaved[currentBuyer] = ShopUpgrade.CurrentWeapon as FbxGroup;
                    // Reset and preview removal happen while currentBuyer still names the
                    // finishing player, because RemoveWeapon works on that index.
                    ShopUpgrade.ResetForNextPlayer();
                    RemoveWeapon();

                    // The next-player cue plays only if that player is alive; a dead one is
                    // skipped on the following call.
                    if (!Arena.Players.Player(currentBuyer + 1).IsDead)
                                    Arena.SoundManager.PlaySound(SoundCue.NextPlayer, false);

                    currentBuyer++;
                }
                else
                {
                    currentWeaponSaved[currentBuyer] = ShopUpgrade.CurrentWeapon as FbxGroup;
                    return false; 
                }
            }

            return true;
        }

        /// <summary>
        /// Points ShopUpgrade at the given player, weapon and level and stores the result as that
        /// player's saved weapon; the as cast yields null when the weapon is not an FbxGroup.
        /// </summary>
        public FbxGroup GetWeapon(int index, Weapons weapon, int weaponLevel)
        {
            ShopUpgrade.SetCurrent(index, weapon, weaponLevel);
            currentWeaponSaved[index] = ShopUpgrade.CurrentWeapon as FbxGroup;

            return currentWeaponSaved[index];
        }

        /// <summary>
        /// Gives each living buyer their saved weapon; dead players are passed over, so a null slot
        /// left for them is never handed out.
        /// </summary>
        void ExitShop()
        {
            for (int i = 0; i < buyingPlayers; i++)
            {
                if (!Arena.Players.Player(i).IsDead)
                    Arena.Players.Player(i).SetWeapon(currentWeaponSaved[i]);
            }

            Arena.SoundManager.soundCues[11].Stop(AudioStopOptions.Immediate);
            Arena.SoundManager.PlaySound(SoundCue.GameMusic, true);

            // Forces a full collection and waits for finalizers before the fade into the war
            // begins.
            GC.Collect();
            GC.WaitForPendingFinalizers();
            Arena.FadeAttributes.Fade(true, WarState.Shop);
        }

        /// <summary>
        /// Per-frame shop step that returns the next state. Both branches below act the same once
        /// exitShop is set, so the player count does not change the result: War after ExitShop,
        /// otherwise Shop.
        /// </summary>
        public WarState Update()
        {
            if (!UpdateShop())
                exitShop = true;


            if (Arena.Players.PlayerCount == 2)
            {
                if (exitShop)
                {
                    ExitShop();
                    return WarState.War;
                }
            }
            else
                if (exitShop)
            {
                ExitShop();
                return WarState.War;
            }

            return WarState.Shop;
        }

        /// <summary>
        /// Frames the box of the weapon the buyer holds, in the current colour: box 0 for Laser, 1
        /// for Flamer and 2 for any other weapon.
        /// </summary>
        void DrawActualWeapon()
        {
            Vector2 position;
            if (Arena.Players.Player(currentBuyer).Gun.CurrentWeapon == Weapons.Laser)
                position = ShopUpgrade.GetBoxPosition(0);
            else if (Arena.Players.Player(currentBuyer).Gun.CurrentWeapon == Weapons.Flamer)
                position = ShopUpgrade.GetBoxPosition(1);
            else
                position = ShopUpgrade.GetBoxPosition(2);

            Arena.Renderer.Gui.DrawImage(chooseBlip,
                new Rectangle((int)position.x, (int)position.y, chooseBlip.Width, chooseBlip.Height),
                null, new Vector4(Arena.Draw.CurrentColor, 1f));
        }

        /// <summary>
        /// Draws a white frame on the selected box, whose index is CurrentSelect cast to int, then
        /// the text for that box, the cost, the buyer's cash and the headings.
        /// </summary>
        void DrawCurrentSelected()
        {
            int start = (int)ShopUpgrade.CurrentSelect;
            Vector2 position = ShopUpgrade.GetBoxPosition(start);
            Arena.Renderer.Gui.DrawImage(chooseBlip,
                new Rectangle((int)position.x, (int)position.y, chooseBlip.Width, chooseBlip.Height),
                null, new Vector4(1, 1, 1, 1));

            DrawActualWeapon();

            string[] details;
            string specificWeaponInfo = "";
            // -1 means no cost; it stays -1 for the exit and select boxes, so DrawUpgradeCost
            // draws nothing for them.
            int upgradeCost = -1;

            // Buy boxes show the next level: a Flamer at level 0 reads " Flamer lvl 1" and costs
            // UpgradeCost(Flamer, 0).
            if (ShopUpgrade.CurrentSelect == PlayerShopUpgrade.ShopSelectPositions.BuyFlamer ||
                ShopUpgrade.CurrentSelect == PlayerShopUpgrade.ShopSelectPositions.BuyGrenade ||
                ShopUpgrade.CurrentSelect == PlayerShopUpgrade.ShopSelectPositions.BuyLaser)
            {
                int weaponLevel = 0;
                if (ShopUpgrade.CurrentSelect == PlayerShopUpgrade.ShopSelectPositions.BuyFlamer)
                {
                    currentFont = Arena.Draw.Font20;
                    weaponLevel = Arena.Players.Player(currentBuyer).Upgrades.GetWeaponLevel(SelectableUpgrades.Flamer);
                    specificWeaponInfo = " Flamer lvl " + (weaponLevel+1).ToString(Arena.Culture);

                    upgradeCost = ShopUpgrade.UpgradeCost(SelectableUpgrades.Flamer, weaponLevel);
                }
                else if (ShopUpgrade.CurrentSelect == PlayerShopUpgrade.ShopSelectPositions.BuyGrenade)
                {
                    currentFont = Arena.Draw.Font20;
                    weaponLevel = Arena.Players.Player(currentBuyer).Upgrades.GetWeaponLevel(SelectableUpgrades.GrenadeLauncher);
                    specificWeaponInfo = " Grenade Launcher lvl " + (weaponLevel+1).ToString(Arena.Culture);

                    upgradeCost = ShopUpgrade.UpgradeCost(SelectableUpgrades.GrenadeLauncher, weaponLevel);
                }
                else if (ShopUpgrade.CurrentSelect == PlayerShopUpgrade.ShopSelectPositions.BuyLaser)
                {
                    currentFont = Arena.Draw.Font20;
                    weaponLevel = Arena.Players.Player(currentBuyer).Upgrades.GetWeaponLevel(SelectableUpgrades.Laser);
                    specificWeaponInfo = " Laser lvl " + (weaponLevel + 1).ToString(Arena.Culture);

                    upgradeCost = ShopUpgrade.UpgradeCost(SelectableUpgrades.Laser, weaponLevel);
                }

                // Level 3 counts as the top: the description becomes a single line and the level
                // text is dropped.
                if (weaponLevel != 3)
                    details = ShopUpgrade.Details(weaponLevel);
                else
                {
                    specificWeaponInfo = "";
                    details = new string[] {"No more upgrades available"};
                }
            }
            else if (ShopUpgrade.CurrentSelect == PlayerShopUpgrade.ShopSelectPositions.ExitShop)
            {
                // The exit box shows the Details entry for 0 along with its own prompt.
                int exitDetails = 0;
                details = ShopUpgrade.Details(exitDetails);
                specificWeaponInfo = "Press to exit shop";
            }
            else
            {
                // Select boxes only report the owned level; details ends null here, so only the
                // single info line is drawn.
                int weaponLevel = 0;
                if (ShopUpgrade.CurrentSelect == PlayerShopUpgrade.ShopSelectPositions.SelectLaser)
                {
                    currentFont = Arena.Draw.Font20;
                    specificWeaponInfo = BuildWeaponDetails(SelectableUpgrades.Laser, " Laser lvl");
                }
                else if (ShopUpgrade.CurrentSelect == PlayerShopUpgrade.ShopSelectPositions.SelectFlamer)
                {
                    currentFont = Arena.Draw.Font20;
                    specificWeaponInfo = BuildWeaponDetails(SelectableUpgrades.Flamer, " Flamer lvl");
                }
                else if (ShopUpgrade.CurrentSelect == PlayerShopUpgrade.ShopSelectPositions.SelectGrenade)
                {
                    currentFont = Arena.Draw.Font20;
                    specificWeaponInfo = BuildWeaponDetails(SelectableUpgrades.GrenadeLauncher, " Grenade lvl");
                }

                if (weaponLevel == 0)
                {
                    currentFont = Arena.Draw.Font20;
                    details = null;
                }
                else
                {
                    currentFont = Arena.Draw.Font20;
                    details = ShopUpgrade.Details(weaponLevel);
                }
            }

            // Without details, the info string is drawn alone where DrawDetails would put its
            // first line.
            if (details == null)
            {
                Arena.Renderer.Gui.DrawString(currentFont,
                    specificWeaponInfo, new Vector2(250, 75),
                    new Vector4(Arena.Draw.CurrentColor, 1f));
            }
            else
                DrawDetails(details, specificWeaponInfo, currentFont);

            // Draw the upgrade cost
            DrawUpgradeCost(upgradeCost, details);
            // Draw your money you have
            DrawMoney();
            // Draws the big text, like 'buy', 'exit' etc.
            DrawShopText();
        }

        /// <summary>
        /// Headings at fixed pixel spots; the last two are placed from the window height so they
        /// stay near the bottom edge.
        /// </summary>
        void DrawShopText()
        {
            Arena.Renderer.Gui.DrawString(Arena.Draw.Font18,
                "Buy", new Vector2(70, 30),
                new Vector4(Arena.Draw.CurrentColor, 1f));
            Arena.Renderer.Gui.DrawString(Arena.Draw.Font18,
                "Select", new Vector2(1150, 30),
                new Vector4(Arena.Draw.CurrentColor, 1f));
            Arena.Renderer.Gui.DrawString(Arena.Draw.Font18,
                "Cash", new Vector2(55, Arena.Draw.FullWindow.Height - 280),
                new Vector4(Arena.Draw.CurrentColor, 1f));
            Arena.Renderer.Gui.DrawString(Arena.Draw.Font18,
                "Remember to select your weapon of choice",
                new Vector2(325, Arena.Draw.FullWindow.Height-70),
                new Vector4(Arena.Draw.CurrentColor, 1f));
        }

        /// <summary>
        /// Shows the buyer's cash: blue digits for player 0 and green for anyone else, laid left to
        /// right from x 65, stepping by each digit's width. Crystals is cast to int, dropping any
        /// fraction.
        /// </summary>
        void DrawMoney()
        {
            // Draw money dot
            Arena.Renderer.Gui.DrawImage(moneyIcon,
                new Rectangle(40, 580, moneyIcon.Width, moneyIcon.Height),
                null, new Vector4(1, 1, 1, 1));

            showNumbers.Clear();
            if (currentBuyer == 0)
                showNumbers = Arena.NumberBuilder.ProduceIntBlue(
                    (int)Arena.Players.Player(currentBuyer).Crystals, 5, 8);
            else
                showNumbers = Arena.NumberBuilder.ProduceIntGreen(
                    (int)Arena.Players.Player(currentBuyer).Crystals, 5, 8);

            for (int i = 0; i < showNumbers.Count; i++)
            {
                Arena.Renderer.Gui.DrawImage(showNumbers[i],
                    new Rectangle(65 + i * showNumbers[i].Width, 580, showNumbers[i].Width, showNumbers[i].Height),
                    null, new Vector4(1, 1, 1, 1));
            }
        }

        /// <summary>
        /// Level 0 means not owned. Otherwise the label and level are joined with no space, so "
        /// Laser lvl" and 2 give " Laser lvl2".
        /// </summary>
        string BuildWeaponDetails(SelectableUpgrades upgrade, string gunLevel)
        {
            string specificWeaponInfo;
            int currentLevelFlamer = Arena.Players.Player(currentBuyer).Upgrades.GetWeaponLevel(upgrade);

            if (currentLevelFlamer == 0)
                specificWeaponInfo = "Weapon not bought yet";
            else
                specificWeaponInfo = gunLevel + currentLevelFlamer.ToString(Arena.Culture);

            return specificWeaponInfo;
        }

        void DrawDetails(string[] details, string specifics, SpriteFont current)
        {
            int spacingDetails = 0;
            for (int i = 0; i < details.Length; i++)
            {
                string detail = details[i];

                if (i == 0)
                {
                    detail += specifics;
                    Arena.Renderer.Gui.DrawString(current,
                        detail, new Vector2(250, 75 + spacingDetails + i * 20),
                        new Vector4(Arena.Draw.CurrentColor, 1f));
                }
                else
                {
                    if (i == 1)
                        spacingDetails += 40;

                    Arena.Renderer.Gui.DrawString(Arena.Draw.Font16,
                        detail, new Vector2(250, 75 + spacingDetails + i * 20),
                        new Vector4(Arena.Draw.CurrentColor, 1f));
                }
            }
        }

        /// <summary>
        /// Draws only for buy boxes, which always assign details. The row moves down 15 pixels per
        /// detail line, giving y 150 + 3 × 15 = 195 for three lines; the digits start at x 280 and
        /// the money icon sits at x 250.
        /// </summary>
        void DrawUpgradeCost(int upgradeCost, string[] details)
        {
            if (upgradeCost != -1)
            {
                // Draw numbers first
                showNumbers.Clear();
                if (currentBuyer == 0)
                    showNumbers = Arena.NumberBuilder.ProduceIntBlue(upgradeCost, 5, 8);
                else
                    showNumbers = Arena.NumberBuilder.ProduceIntGreen(upgradeCost, 5, 8);

                for (int i = 0; i < showNumbers.Count; i++)
                {
                    Arena.Renderer.Gui.DrawImage(showNumbers[i], new Rectangle(280 + i * showNumbers[i].Width, 150 + details.Length * 15, showNumbers[i].Width, showNumbers[i].Height),
                        null, new Vector4(1, 1, 1, 1));
                }
                Arena.Renderer.Gui.DrawImage(moneyIcon,
                    new Rectangle(250, 150 + details.Length * 15, moneyIcon.Width, moneyIcon.Height),
                    null, new Vector4(Arena.Draw.CurrentColor, 1f));
            }
        }

        /// <summary>
        /// Draws the seven boxes; box 3 is the exit box and gets "Exit" centred across it, 10
        /// pixels above its middle.
        /// </summary>
        void DrawShopBoxes(int currentBuyer)
        {
            for (int i = 0; i < 7; i++)
            {
                Vector2 position = ShopUpgrade.GetBoxPosition(i);
                Texture2D texture = ShopUpgrade.GetCurrentBox(i, currentBuyer);

                Arena.Renderer.Gui.DrawImage(texture,
                    new Rectangle((int)position.x, (int)position.y, texture.Width, texture.Height),
                    null, new Vector4(1, 1, 1, 1));

                // Draw text for exit box
                if (i == 3) // Exitlocation
                {
                    Arena.Renderer.Gui.DrawString(Arena.Draw.Font18, "Exit",
                        new Vector2(PositionHelper.CenterX("Exit", Arena.Draw.Font18, position.x + texture.Width/2), position.y + texture.Height / 2 - 10),
                        new Vector4(Arena.Draw.CurrentColor, 1f));
                }
            }
        }

        /// <summary>
        /// GUI foreground handler; everything is drawn between Begin and End, ending with the
        /// buyer's name centred on the half-screen width at y 300.
        /// </summary>
        void DrawForeground()
        {
            Arena.Renderer.Gui.Begin();

            Arena.Draw.SetFullWindow();

            DrawShopBoxes(currentBuyer);
            DrawCurrentSelected();

            string name = Arena.Players.PlayerInfo.Container[currentBuyer].Name;
            Arena.Renderer.Gui.DrawString(Arena.Draw.Font20, 
                name, new Vector2(PositionHelper.CenterX(name, Arena.Draw.Font16, PositionHelper.HalfScreenWidth()), 300),
                new Vector4(Arena.Draw.CurrentColor,1f));

            Arena.Renderer.Gui.End();
        }

        /// <summary>
        /// Stretches the background texture over the whole window.
        /// </summary>
        void DrawBackground()
        {
            Arena.Draw.SetFullWindow();
            Arena.Renderer.Gui.Begin();
            Arena.Renderer.Gui.DrawImage(background,
                new Rectangle(0, 0,
                Arena.Draw.FullWindow.Width,
                Arena.Draw.FullWindow.Height),
                null, new Vector4(1, 1, 1, 1));

            Arena.Renderer.Gui.End();
        }

        /// <summary>
        /// Draws nothing while the current buyer is dead. Otherwise it hooks the GUI layers on the
        /// first call after Init and swaps in the current preview before drawing, so the model
        /// shows the latest choice. It then turns the model by half the elapsed time each frame.
        /// </summary>
        public void Draw()
        {
            if (!Arena.Players.Player(currentBuyer).IsDead)
            {
                if (addLayers)
                {
                    addLayers = false;
                    AddLayers();
                }

                // First attach weapon
                AttachUpgrade();

                Arena.DustflyView.DrawRotated(angle, currentBuyer);
                angle += Arena.Elapsed * 0.5f;
            }
        }

        /// <summary>
        /// Adds the buyer's preview to their tag, skipping a null preview.
        /// </summary>
        void AttachWeapon()
        {
            if (currentWeapon[currentBuyer] != null)
                weaponTag[currentBuyer].Add(currentWeapon[currentBuyer]);
        }

        /// <summary>
        /// Detaches the preview and forgets it, so a second call does nothing.
        /// </summary>
        void RemoveWeapon()
        {
            if (currentWeapon[currentBuyer] != null)
            {
                weaponTag[currentBuyer].Remove(currentWeapon[currentBuyer]);
                currentWeapon[currentBuyer] = null;
            }
        }

        /// <summary>
        /// Replaces the preview with ShopUpgrade.CurrentWeapon every frame until the shop is
        /// exiting.
        /// </summary>
        void AttachUpgrade()
        {
            if (!exitShop)
            {
                RemoveWeapon();

                currentWeapon[currentBuyer] = ShopUpgrade.CurrentWeapon;
                AttachWeapon();
            }
        }
    }
}
