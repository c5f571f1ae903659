/*
 * Shows the company logo over a plain background while both fade in and out on a bell-shaped
 * brightness curve. Update leaves after companyLogoTime seconds, or sooner while Escape or pad 0's
 * Back is held. Load sets the timing constants and loads the logo; the constructor builds a 1×1
 * white texture that is stretched to fill the screen.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;

using Vault;
using Vault.Input;

namespace SandWars
{
    public class StartupScreen : IGameState
    {
        float companyLogoTime;
        float totalTime;

        Texture2D companyLogo;
        Texture2D backgroundColor;

        float k, c;

        public StartupScreen()
        {
            backgroundColor = new Texture2D(Arena.Renderer.Graphics.GraphicsDevice, 1, 1);
            backgroundColor.SetData(new uint[] { 0xffffffff });
        }

        public void Load()
        {
            totalTime = 0;
            companyLogoTime = 4.0f;
            // With companyLogoTime 4, k is 1, the time of peak brightness, and c sets how wide the
            // fade curve is.
            k = (companyLogoTime - 2) / 2.0f;
            c = (companyLogoTime - 2) / Vault.Math.Sqrt(5.4365635f);

            companyLogo = Arena.Content.Load<Texture2D>(@"MenuTextures\CompanyLogo");
        }

        public void Unload()
        {
            companyLogo.Dispose();
            backgroundColor.Dispose();
        }

        public GameState Update(float elapsed)
        {
            totalTime += elapsed;

            // Down rather than Pressed, so holding the key or button through the screen's start
            // also skips it.
            if ((totalTime >= companyLogoTime) || Arena.Input.Down(Keys.Escape) || Arena.Input.Down(0, Buttons.Back))
                return GameState.StartGame;
            else
                return GameState.StartupScreen;
        }

        public void Draw()
        {
            Viewport viewport = Arena.Renderer.Graphics.Device.Viewport;

            int width = viewport.Width;
            int height = Arena.Renderer.Graphics.Device.Viewport.Height;
            int halfwidth = width / 2;
            int halfheight = height / 2;

            float a = (totalTime - k) / (c);
            // Gaussian brightness, equal to 1 when totalTime equals k. With the values from Load
            // it is about 0.26 at t = 0 and nearly 0 by t = 4, so the screen starts dim, peaks at
            // one second and fades to black. The same tint is applied to the background and the
            // centred logo.
            float twhite = (float)System.Math.Exp(-a * a);

            Arena.Renderer.Gui.Begin();

            Arena.Renderer.Gui.DrawImage(backgroundColor, new Rectangle(0, 0, width, height), null, new Vault.Vector4(twhite, twhite, twhite, 1.0f));

            Arena.Renderer.Gui.DrawImage(companyLogo, new Rectangle(halfwidth - companyLogo.Width / 2, halfheight - companyLogo.Height / 2, companyLogo.Width, companyLogo.Height), null, new Vault.Vector4(twhite, twhite, twhite, 1.0f));

            Arena.Renderer.Gui.End();
        }
    }
}
