// Stands in for the XNA content pipeline's texture processor: writes a flat placeholder Texture2D XNB
// (SurfaceFormat Color, one mip level) for every texture the game loads, sized so the layouts work;
// the HUD's digit pictures get plain seven-segment glyphs so the numbers read.
using System.Collections.Generic;

namespace ContentBuilder
{
    static class Textures
    {
        const uint Clear = 0x00000000, Backdrop = 0x141018FF, Panel = 0x1C283CB0, Blue = 0x3070D0C0, Green = 0x30C070C0;

        // asset, width, height, colour as 0xRRGGBBAA (straight alpha; written premultiplied as SpriteBatch expects)
        static readonly (string Name, int Width, int Height, uint Rgba)[] table =
        {
            (@"MenuTextures\PanelAndText", 1280, 720, Clear),
            (@"MenuTextures\Planet", 320, 180, Clear),            // Planet, BackgroundMenu, shopBakgrund: only drawn stretched to the window
            (@"MenuTextures\BackgroundMenu", 320, 180, Backdrop),
            (@"MenuTextures\Pause", 512, 384, 0x101820E0),
            (@"MenuTextures\StartMenuBarLarger", 500, 74, 0x30486080),
            (@"MenuTextures\TrophyTaken", 128, 128, 0x80682080),
            (@"MenuTextures\TrophyUntaken", 128, 128, 0x40404080),
            (@"MenuTextures\TrophySelector", 128, 128, 0xFFFFFF40),
            (@"MenuTextures\360controller", 512, 320, 0x30303060),
            (@"MenuTextures\DustFlyGrenade", 400, 300, Panel),
            (@"MenuTextures\Turret", 400, 300, Panel),
            (@"MenuTextures\Worm", 400, 300, Panel),
            (@"MenuTextures\BuyscreenTitle", 512, 96, Panel),
            (@"MenuTextures\BuyScreenWeaponsTextbox", 400, 200, Panel),
            (@"MenuTextures\BuyScreenObjectivesTextbox", 400, 200, Panel),
            (@"MenuTextures\BuyScreenBossTextbox", 400, 200, Panel),
            (@"MenuTextures\TipCash", 32, 32, Blue),
            (@"MenuTextures\TipHealth", 32, 32, Green),
            (@"MenuTextures\CompanyLogo", 512, 256, 0x303848FF),
            (@"Gui\EnemyHealthBar", 64, 12, 0x000000A0),
            (@"Gui\EnemyHealth", 64, 8, 0xFFFFFFFF),
            (@"Gui\P1_score", 256, 64, Panel),
            (@"Gui\P2_score", 256, 64, Panel),
            (@"Gui\wave", 200, 80, Panel),
            (@"Gui\p1_hp", 256, 64, Blue),
            (@"Gui\p2_hp", 256, 64, Green),
            (@"Gui\DustFlyBlueSmall", 32, 32, Blue),
            (@"Gui\DustFlyGreenSmall", 32, 32, Green),
            (@"Gui\TrophyBlip", 64, 64, 0x80682080),
            (@"Gui\HUDArrow", 128, 64, 0xFFFFFF80),
            (@"Gui\MultiplierX1Blue", 64, 32, Blue), (@"Gui\MultiplierX2Blue", 64, 32, Blue),
            (@"Gui\MultiplierX4Blue", 64, 32, Blue), (@"Gui\MultiplierX8Blue", 64, 32, Blue),
            (@"Gui\Multiplier1Green", 64, 32, Green), (@"Gui\Multiplier2Green", 64, 32, Green),
            (@"Gui\Multiplier4Green", 64, 32, Green), (@"Gui\Multiplier8Green", 64, 32, Green),
            (@"ShopTextures\shop-BlueDot", 24, 24, 0x3090F0FF),
            (@"ShopTextures\shopBakgrund", 320, 180, Backdrop),
            (@"ShopTextures\shop-transparentBox", 96, 96, 0xFFFFFF30),  // shop boxes: 100 px apart, 140 px from the right edge
            (@"ShopTextures\shop-NoWeaponBox", 96, 96, Panel),
            (@"ShopTextures\shop-UpgradesAllOutBox", 96, 96, Panel),
            (@"Buttons\A", 40, 40, 0x30A030FF),
            (@"Buttons\B", 40, 40, 0xB03030FF),
            (@"Buttons\X", 40, 40, 0x3050C0FF),
            (@"Buttons\Y", 40, 40, 0xC0A020FF),
            (@"WeaponTextures\Lazer2", 32, 32, 0x80C0FFFF),
            (@"WeaponTextures\FlameTexture", 32, 32, 0xFF8020C0),
            (@"ParticleTexture\Smoke", 32, 32, 0x80808060),
            (@"ParticleTexture\Smoke2", 32, 32, 0x80808060),
            (@"ParticleTexture\Smoke3", 32, 32, 0x80808060),
            (@"ParticleTexture\SandParticleSmall", 16, 16, 0xC0A06080),
            (@"ParticleTexture\sandParticleSmall", 16, 16, 0xC0A06080),
            (@"ParticleTexture\SandParticleSmoke", 32, 32, 0xA0906060),
            (@"ParticleTexture\crystalParticle", 16, 16, 0x60C0FFC0),
            (@"ParticleTexture\bloodparticle", 16, 16, 0xA02020C0),
            (@"ParticleTexture\StarParticle", 16, 16, 0xFFFFC0C0),
            ("crawler-texturePurple", 64, 64, 0x604080FF),
            ("crawler-textureBrown", 64, 64, 0x705030FF),
            ("crawler-textureGreen", 64, 64, 0x407040FF),
            ("crawler-textureBlue", 64, 64, 0x405080FF),
            ("environment", 64, 64, 0x808080FF),
        };

        /// <summary>
        /// Where the XNA content pipeline builds each XNB from a source image in the content
        /// project, this method generates every texture in code. It writes the table's entries and
        /// nine shop boxes whose names are made from weapon and level, from shop-Laser1Box to
        /// shop-Grenade3Box. For each of Red, Green and Blue it also writes ten 25 by 40 digit
        /// pictures and a slash, drawn by a shape test instead of read from a file.
        /// </summary>
        public static void Write(string root)
        {
            var all = new List<(string Name, int Width, int Height, uint Rgba)>(table);
            foreach (string weapon in new[] { "Laser", "Flamer", "Grenade" })
                for (int level = 1; level <= 3; level++)
                    all.Add((@"ShopTextures\shop-" + weapon + level + "Box", 96, 96, Panel));
            foreach (var (colour, rgba) in new[] { ("Red", 0xE05050FFu), ("Green", 0x50E050FFu), ("Blue", 0x60A0FFFFu) })
            {
                for (int digit = 0; digit <= 9; digit++)
                {
                    int segments = Segments[digit];
                    Write(root, @"Numbers\Number" + digit + colour, 25, 40, rgba, (x, y) => Lit(segments, x, y));
                }
                Write(root, @"Numbers\Slash" + colour, 25, 40, rgba, (x, y) => System.Math.Abs(x - (22 - y / 2)) < 2);
            }
            foreach (var t in all)
                Write(root, t.Name, t.Width, t.Height, t.Rgba);
        }

        // The HUD's numbers (NumberBuilder) are pictures of digits: plain seven-segment glyphs, segments a-g as bits 0-6.
        static readonly int[] Segments = { 0x3F, 0x06, 0x5B, 0x4F, 0x66, 0x6D, 0x7D, 0x07, 0x7F, 0x6F };

        static bool Lit(int s, int x, int y)
        {
            bool across = x >= 5 && x <= 19, left = x >= 3 && x <= 6, right = x >= 18 && x <= 21, top = y >= 4 && y <= 19, bottom = y >= 21 && y <= 36;
            return (s & 1) != 0 && across && y >= 2 && y <= 5 || (s & 2) != 0 && right && top || (s & 4) != 0 && right && bottom
                || (s & 8) != 0 && across && y >= 35 && y <= 38 || (s & 16) != 0 && left && bottom || (s & 32) != 0 && left && top
                || (s & 64) != 0 && across && y >= 18 && y <= 21;
        }

        static void Write(string root, string asset, int width, int height, uint rgba, System.Func<int, int, bool> shape = null)
        {
            uint a = rgba & 0xFF;
            byte[] texel = { (byte)((rgba >> 24) * a / 255), (byte)((rgba >> 16 & 0xFF) * a / 255), (byte)((rgba >> 8 & 0xFF) * a / 255), (byte)a };
            var pixels = new byte[width * height * 4];
            for (int i = 0; i < pixels.Length; i++)
                pixels[i] = shape == null || shape(i / 4 % width, i / 4 / width) ? texel[i & 3] : (byte)0;
            Xnb.Write(root, asset, new[] { "Microsoft.Xna.Framework.Content.Texture2DReader" }, w =>
            {
                w.Write(0);          // SurfaceFormat.Color
                w.Write(width);
                w.Write(height);
                w.Write(1);          // mip levels
                w.Write(pixels.Length);
                w.Write(pixels);
            });
        }
    }
}
