/*
 * Loads the menu and HUD fonts, textures and controller button images once, and draws them through
 * the shared GUI renderer. A texture is found in two steps: its MenuTextures value indexes the
 * names array, and that string is the key into the texture dictionary. Button images are keyed
 * directly by the integer value of MenuButtons. Because every asset is loaded in the constructor,
 * a ContentManager able to resolve all the paths must exist first, and so must the renderer's
 * viewport, which sets FullWindow and the two player anchor points.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Vault;
using Vector2 = Vault.Vector2;
using Vector3 = Vault.Vector3;
using Vector4 = Vault.Vector4;


namespace SandWars
{
    public class MenuDraw
    {
        /// <summary>
        /// Sized by the Count sentinel, so it has exactly one slot per real MenuTextures value; the
        /// constructor must fill every slot, or a lookup would pass a null key to the dictionary.
        /// </summary>
        private readonly string[] names = new string[(int)MenuTextures.Count];

        /// <summary>
        /// Keys are the strings stored in names and do not always match the enum name, for example
        /// StartMenuBar maps to "MenuBar" and BuyscreenSlideDustFly maps to "DustFlyGrenade".
        /// </summary>
        private readonly Dictionary<string, Texture2D> menuTextures = new Dictionary<string, Texture2D>();
        /// <summary>
        /// Holds only A, B, X and Y; MenuButtons.Count is never added, so drawing with it throws
        /// KeyNotFoundException.
        /// </summary>
        private readonly Dictionary<int, Texture2D> buttonTextures = new Dictionary<int, Texture2D>();

        public MenuDraw(ContentManager manager)
        {
            // Captures the viewport size only at construction; SetFullWindow must be called again
            // if the viewport changes later.
            FullWindow = new Rectangle(0, 0, Arena.Renderer.Graphics.Device.Viewport.Width, Arena.Renderer.Graphics.Device.Viewport.Height);


            Font18   = manager.Load<SpriteFont>("Font\\font18");
            Font34   = manager.Load<SpriteFont>("Font\\font34");
            Font16   = manager.Load<SpriteFont>("Font\\font16");
            Font50   = manager.Load<SpriteFont>("Font\\font50");
            Font30   = manager.Load<SpriteFont>("Font\\font30");
            Font20   = manager.Load<SpriteFont>("Font\\font20");
            Font24   = manager.Load<SpriteFont>("Font\\font24");
                     
            // Anchor points at 22% and 78% of the width and 54% of the height; on a 1280x720
            // viewport they are (281.6, 388.8) and (998.4, 388.8).
            PlayerPosition    = new Vector2[2];
            PlayerPosition[0] = new Vector2(Arena.Renderer.Graphics.Device.Viewport.Width * 0.22f, Arena.Renderer.Graphics.Device.Viewport.Height * 0.54f);
            PlayerPosition[1] = new Vector2(Arena.Renderer.Graphics.Device.Viewport.Width * 0.78f, Arena.Renderer.Graphics.Device.Viewport.Height * 0.54f);
                     
            CurrentColor      = new Vector3(0, 187, 248);
            CurrentColorFaded = new Vector3(0, 99, 248);
            
            // Each texture is added under a string key and that key is written into the enum's
            // slot; Dictionary.Add throws if a key is reused, so every key must be distinct.
            menuTextures.Add("DustDevils", manager.Load<Texture2D>("MenuTextures\\PanelAndText"));
            names[(int) MenuTextures.DustDevils] = "DustDevils";

            menuTextures.Add("Planet", manager.Load<Texture2D>("MenuTextures\\Planet"));
            names[(int) MenuTextures.Planet] = "Planet";

            menuTextures.Add("BackgroundMenu", manager.Load<Texture2D>("MenuTextures\\BackgroundMenu"));
            names[(int) MenuTextures.BackgroundMenu] = "BackgroundMenu";

            menuTextures.Add("PauseMenu", manager.Load<Texture2D>("MenuTextures\\Pause"));
            names[(int) MenuTextures.PauseMenu] = "PauseMenu";

            menuTextures.Add("EnemyHealthBar", manager.Load<Texture2D>("Gui\\EnemyHealthBar"));
            names[(int) MenuTextures.EnemyHealthBar] = "EnemyHealthBar";

            menuTextures.Add("EnemyHealth", manager.Load<Texture2D>("Gui\\EnemyHealth"));
            names[(int) MenuTextures.EnemyHealth] = "EnemyHealth";

            menuTextures.Add("MenuBar", manager.Load<Texture2D>("MenuTextures\\StartMenuBarLarger"));
            names[(int) MenuTextures.StartMenuBar] = "MenuBar";

            menuTextures.Add("ScorePanelPlayer1", manager.Load<Texture2D>(@"Gui//P1_score"));
            names[(int) MenuTextures.ScorePanelPlayer1] = "ScorePanelPlayer1";

            menuTextures.Add("ScorePanelPlayer2", manager.Load<Texture2D>(@"Gui//P2_score"));
            names[(int) MenuTextures.ScorePanelPlayer2] = "ScorePanelPlayer2";

            menuTextures.Add("WavePanel", manager.Load<Texture2D>(@"Gui//wave"));
            names[(int) MenuTextures.WavePanel] = "WavePanel";

            menuTextures.Add("TrophyTaken", manager.Load<Texture2D>("MenuTextures\\TrophyTaken"));
            names[(int) MenuTextures.TrophyTaken] = "TrophyTaken";

            menuTextures.Add("TrophyUntaken", manager.Load<Texture2D>("MenuTextures\\TrophyUntaken"));
            names[(int) MenuTextures.TrophyUntaken] = "TrophyUntaken";

            menuTextures.Add("Crystal", manager.Load<Texture2D>("ShopTextures//shop-BlueDot"));
            names[(int) MenuTextures.Crystal] = "Crystal";

            menuTextures.Add("TrophySelect", manager.Load<Texture2D>("MenuTextures\\TrophySelector"));
            names[(int) MenuTextures.TrophySelect] = "TrophySelect";

            menuTextures.Add("ControllerTexture", manager.Load<Texture2D>("MenuTextures\\360controller"));
            names[(int) MenuTextures.ControllerTexture] = "ControllerTexture";

            menuTextures.Add("LifePanelBlue", manager.Load<Texture2D>("Gui\\p1_hp"));
            names[(int)MenuTextures.LifePanelBlue] = "LifePanelBlue";

            menuTextures.Add("LifePanelGreen", manager.Load<Texture2D>("Gui\\p2_hp"));
            names[(int)MenuTextures.LifePanelGreen] = "LifePanelGreen";

            menuTextures.Add("LifeCounterBlue", manager.Load<Texture2D>("Gui\\DustFlyBlueSmall"));
            names[(int)MenuTextures.LifeCounterBlue] = "LifeCounterBlue";

            menuTextures.Add("LifeCounterGreen", manager.Load<Texture2D>("Gui\\DustFlyGreenSmall"));
            names[(int)MenuTextures.LifeCounterGreen] = "LifeCounterGreen";


            //------------------------------------buyscreen
            menuTextures.Add("DustFlyGrenade", manager.Load<Texture2D>("MenuTextures\\DustFlyGrenade"));
            names[(int) MenuTextures.BuyscreenSlideDustFly] = "DustFlyGrenade";

            menuTextures.Add("Turret", manager.Load<Texture2D>("MenuTextures\\Turret"));
            names[(int) MenuTextures.BuyscreenSlideTurret] = "Turret";

            menuTextures.Add("Worm", manager.Load<Texture2D>("MenuTextures\\Worm"));
            names[(int) MenuTextures.BuyscreenSlideWorm] = "Worm";

            menuTextures.Add("BuyscreenTitle", manager.Load<Texture2D>("MenuTextures\\BuyscreenTitle"));
            names[(int) MenuTextures.BuyscreenTitle] = "BuyscreenTitle";

            menuTextures.Add("BuyScreenWeaponsTextbox", manager.Load<Texture2D>("MenuTextures\\BuyScreenWeaponsTextbox"));
            names[(int)MenuTextures.BuyscreenSlide1Text] = "BuyScreenWeaponsTextbox";

            menuTextures.Add("BuyScreenObjectivesTextbox", manager.Load<Texture2D>("MenuTextures\\BuyScreenObjectivesTextbox"));
            names[(int)MenuTextures.BuyscreenSlide2Text] = "BuyScreenObjectivesTextbox";

            menuTextures.Add("BuyScreenBossTextbox", manager.Load<Texture2D>("MenuTextures\\BuyScreenBossTextbox"));
            names[(int)MenuTextures.BuyscreenSlide3Text] = "BuyScreenBossTextbox";

            menuTextures.Add("TipCash", manager.Load<Texture2D>("MenuTextures\\TipCash"));
            names[(int)MenuTextures.TipCash] = "TipCash";

            menuTextures.Add("TipHealth", manager.Load<Texture2D>("MenuTextures\\TipHealth"));
            names[(int)MenuTextures.TipHealth] = "TipHealth";

            //-------------------------------buyscreen

            AddButtonTextures(manager);
        }

        /// <summary>
        /// Count is a sentinel that marks the number of buttons and has no texture.
        /// </summary>
        public enum MenuButtons
        {
            A,
            B,
            X,
            Y,
            Count
        }

        /// <summary>
        /// Count must stay last, because it sizes the names array; a new value placed before it
        /// also needs a texture and a names entry in the constructor.
        /// </summary>
        public enum MenuTextures
        {
            DustDevils,
            BackgroundMenu,
            Planet,
            Crystal,
            StartMenuBar,
            TrophySelect,
            ControllerTexture,
            EnemyHealthBar,
            EnemyHealth,
            PauseMenu,
            TrophyTaken,
            TrophyUntaken,
            LifePanelBlue,
            LifePanelGreen,
            LifeCounterBlue,
            LifeCounterGreen,
            ScorePanelPlayer1,
            ScorePanelPlayer2,
            WavePanel,
            BuyscreenSlideDustFly,
            BuyscreenSlideTurret,
            BuyscreenSlideWorm,
            BuyscreenTitle,
            BuyscreenSlide1Text,
            BuyscreenSlide2Text,
            BuyscreenSlide3Text,
            TipCash,
            TipHealth,
            Count
        }

        public SpriteFont Font18 { get; private set; }
        public SpriteFont Font16 { get; private set; }
        public SpriteFont Font34 { get; private set; }
        public SpriteFont Font50 { get; private set; }
        public SpriteFont Font30 { get; private set; }
        public SpriteFont Font24 { get; private set; }
        public SpriteFont Font20 { get; private set; }

        public Rectangle FullWindow { get; set; }

        public Vector3 CurrentColor { get; private set; }
        public Vector3 CurrentColorFaded { get; private set; }

        public Vector2[] PlayerPosition { get; private set; }

        /// <summary>
        /// Rebuilds the full-window rectangle from the current viewport, with the same origin at
        /// zero.
        /// </summary>
        public void SetFullWindow()
        {
            FullWindow = new Rectangle(0, 0, Arena.Renderer.Graphics.Device.Viewport.Width, Arena.Renderer.Graphics.Device.Viewport.Height);
        }

        private void AddButtonTextures(ContentManager manager)
        {
            // The key is the enum's integer value, which matches the cast used when DrawMenuButton
            // looks it up.
            buttonTextures.Add((int)MenuButtons.A, manager.Load<Texture2D>(@"Buttons\A"));
            buttonTextures.Add((int)MenuButtons.B, manager.Load<Texture2D>(@"Buttons\B"));
            buttonTextures.Add((int)MenuButtons.X, manager.Load<Texture2D>(@"Buttons\X"));
            buttonTextures.Add((int)MenuButtons.Y, manager.Load<Texture2D>(@"Buttons\Y"));
        }

        /// <summary>
        /// Draws the button image at its own pixel size, then its label 10 pixels to the right and
        /// one sixth of the image height down; with a 64x64 image at (100, 200), the text goes at
        /// (174, about 210.7).
        /// </summary>
        public void DrawMenuButton(MenuButtons button, Vector2 position, string buttonSay, Vector4 color, Vector4 buttonColor,SpriteFont font)
        {
            Texture2D sprite = buttonTextures[(int)button];
            // Casting to int truncates, so a position of 12.7 draws at pixel 12.
            Arena.Renderer.Gui.DrawImage(sprite, new Rectangle((int)position.x, (int)position.y, sprite.Width, sprite.Height),
                                  null, buttonColor);
            Arena.Renderer.Gui.DrawString(font, buttonSay, new Vector2(position.x + sprite.Width + 10, position.y + sprite.Height/6), color);
        }

        /// <summary>
        /// Same layout as the overload above, but the label is drawn with the Font18 of the shared
        /// Arena.Draw instance, not a font passed in.
        /// </summary>
        public void DrawMenuButton(MenuButtons button, Vector2 position, string buttonSay, Vector4 color, Vector4 buttonColor)
        {
            Texture2D sprite = buttonTextures[(int)button];
            Arena.Renderer.Gui.DrawImage(sprite, new Rectangle((int)position.x, (int)position.y, sprite.Width, sprite.Height),
                                  null, buttonColor);
            Arena.Renderer.Gui.DrawString(Arena.Draw.Font18, buttonSay, new Vector2(position.x + sprite.Width + 10, position.y + sprite.Height / 6), color);
        }

        /// <summary>
        /// Returns the texture's own pixel width and height, which lets callers centre or lay out a
        /// sprite before drawing it.
        /// </summary>
        public Vector2 Size(MenuTextures texture)
        {
            Texture2D sprite = menuTextures[names[(int)texture]];

            return new Vector2(sprite.Width, sprite.Height);
        }

        /// <summary>
        /// Draws at native size with a white, fully opaque tint, so the texture keeps its own
        /// colours.
        /// </summary>
        public void DrawSprite(MenuTextures textureName, Vector2 position)
        {
            Texture2D sprite = menuTextures[names[(int)textureName]];

            Arena.Renderer.Gui.DrawImage(sprite, new Rectangle((int)position.x, (int)position.y, sprite.Width, sprite.Height),
                                  null, new Vector4(1f, 1f, 1f, 1.0f));
        }

        /// <summary>
        /// Stretches the texture to fill destination; a null source uses the whole texture, while a
        /// rectangle selects a part of it, for example to draw a bar partly filled.
        /// </summary>
        public void DrawSprite(MenuTextures textureName, Rectangle destination, Rectangle? source, Vector4 color)
        {
            Texture2D sprite = menuTextures[names[(int)textureName]];

            Arena.Renderer.Gui.DrawImage(sprite, destination, source, color);
        }

        /// <summary>
        /// Angle and origin go straight to the GUI renderer, which does the rotation around origin.
        /// </summary>
        public void DrawSpriteRotation(MenuTextures textureName, Rectangle destination, Rectangle? source, Vector4 color, float angle, Vector2 origin)
        {
            Texture2D sprite = menuTextures[names[(int)textureName]];

            Arena.Renderer.Gui.DrawImage(sprite, destination, source, color, angle, origin);
        }

        /// <summary>
        /// Like the plain DrawSprite, but the caller's colour is the tint, so its alpha can fade
        /// the image in or out.
        /// </summary>
        public void DrawSpriteFade(MenuTextures textureName, Vector2 position, Vector4 color)
        {
            Texture2D sprite = menuTextures[names[(int)textureName]];

            Arena.Renderer.Gui.DrawImage(sprite, new Rectangle((int)position.x, (int)position.y, sprite.Width, sprite.Height),
                                  null, color);
        }

        /// <summary>
        /// Always uses the whole texture stretched into destination; passing FullWindow fills the
        /// screen.
        /// </summary>
        public void DrawSpriteFull(MenuTextures textureName, Rectangle destination, Vector4 color)
        {
            Texture2D sprite = menuTextures[names[(int)textureName]];

            Arena.Renderer.Gui.DrawImage(sprite, destination, null, color);
        }
    }
}
