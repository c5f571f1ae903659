/*
 * Plays the story intro. The text lines scroll upward into an offscreen render target, which is
 * then drawn as a textured quad over the menu background while the intro music plays. Update
 * advances the scroll and fades in to full opacity over one second. A B press on any player's pad
 * or the keyboard, or the text scrolling past the top, starts a fade-out, and Update returns
 * GameState.Menu once the fade drops below zero. Load must run before Draw because it creates the
 * render target and resets the timers.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace SandWars
{
    public class Intro : IGameState
    {
        private RenderTarget2D renderTarget;
        private Texture2D texture2D;
        private Quad quad;

        /// <summary>
        /// This is the scroll distance in pixels, growing by 18 per second for the whole intro,
        /// including during the fade-out.
        /// </summary>
        private float travelingUp;
        private bool fadeOut;
        /// <summary>
        /// This value runs from 0 to 1 and serves as the alpha for the text, the background and the
        /// skip button alike.
        /// </summary>
        private float fadeTimer;
        private string[] introStrings = new string[] {  "At the end of the 20th century, all of earths natural resources",
                                                        "was nearly used up and the search for alternative energy",
                                                        "sources was a necessity.",
                                                        "",
                                                        "On a recon mission to Mars the surface droid",
                                                        "picked up a shard from one of the crystals on the planet.",
                                                        "Back on earth the shard was analyzed and showed",
                                                        "enormous amounts of energy imbued within.",
                                                        "",
                                                        "The search was over.",
                                                        "",
                                                        "In july 2095 the largest space shuttle in history was launched",
                                                        "from Kennedy space center, carrying all the tools necessary",
                                                        "to start excavating.",
                                                        "",
                                                        "You are part of this launch as a Dustfly driver,",
                                                        "defending the equipment from all sorts of creatures",
                                                        "that may be encountered. The success of this mission",
                                                        "lye on your shoulders.",
                                                        "",
                                                        "Will mankind prosper or forever perish, only you can decide..."
                                                        };

        public Intro()
        {
            // The quad is built once. Draw gives it the freshly rendered text texture every frame.
            quad = new Quad(-1.5f, -1.0f, 2.7f, 1.8f);
        }

        public void Load()
        {
            travelingUp = 0f;
            fadeOut = false;
            fadeTimer = 0f;
            // A new render target the size of the full window and without a depth buffer is made
            // on each Load.
            renderTarget = new RenderTarget2D(Arena.Renderer.Graphics.Device, Arena.Draw.FullWindow.Width, Arena.Draw.FullWindow.Height, false, SurfaceFormat.Color, DepthFormat.None);
            Arena.SoundManager.PlaySound(SoundCue.IntroMusic, false);
        }

        public void Unload()
        {
            Arena.SoundManager.StopSound(SoundCue.IntroMusic);
            Arena.Renderer.Graphics.Device.BlendState = BlendState.Opaque;
        }

        public GameState Update(float elapsed)
        {
            travelingUp += elapsed * 18f;
            if (!fadeOut)
            {
                fadeTimer += elapsed;
                // The clamp keeps the alpha at 1 or below after the first second.
                if (fadeTimer > 1f){ fadeTimer = 1f; }
                for (int i = 0; i < Arena.Players.PlayerCount; ++i)
                {
                    // Each player's own controller index is checked, so any player can skip.
                    if (Arena.Input.Pressed((int)Arena.Players.PlayerInfo.Container[i].Index, Buttons.B))
                    {
                        fadeOut = true;
                    }
                }
                if (Arena.Input.Pressed(Keys.B)){ fadeOut = true; }
            }
            else
            {
                // The fade-out runs at 0.8 per second, so from full opacity it takes 1.25 s before
                // Menu is returned. Until then, Intro keeps being returned.
                fadeTimer -= (elapsed * 0.8f);
                if (fadeTimer < 0f)
                {
                    return GameState.Menu;
                }
            }
            return GameState.Intro;
        }

        public void Draw()
        {
            Arena.Draw.SetFullWindow();
            Vault.Vector2 screen = new Vault.Vector2(Arena.Draw.FullWindow.Width, Arena.Draw.FullWindow.Height);
            
            Arena.Renderer.Graphics.Device.BlendState = BlendState.NonPremultiplied;
            // The text goes to the offscreen target first. It is cleared to fully transparent so
            // the background shows around the letters when the quad is drawn.
            Arena.Renderer.Graphics.Device.SetRenderTarget(renderTarget);
            Arena.Renderer.Graphics.Device.Clear(new Color(0, 0, 0, 0));
            Arena.Renderer.Gui.Begin();

            float stringsYPos = 0f;
            for (int i = 0; i < introStrings.Length; ++i)
            {
                Arena.Renderer.Gui.DrawString(Arena.Draw.Font20, introStrings[i], new Vault.Vector2(75, 690 + (i * 40) - travelingUp), new Vault.Vector4(Arena.Draw.CurrentColor, fadeTimer));
                // After the loop, this holds 720 + 40·20 − travelingUp for the 21st and last line,
                // so it goes negative once travelingUp passes 1520, about 84 s in.
                stringsYPos = 720 + (i * 40) - travelingUp;
            }
            // Draw can start the fade-out on its own, so the intro only ends without input if Draw
            // keeps being called.
            if (stringsYPos < 0){ fadeOut = true; }

            Arena.Renderer.Gui.End();
            Arena.Renderer.Graphics.Device.SetRenderTarget(null);

            Arena.Renderer.Graphics.Device.Clear(new Color(0, 0, 0, 0));
            // A RenderTarget2D is a Texture2D, so the target itself is used as the quad's texture.
            texture2D = renderTarget;
            Arena.Renderer.Gui.Begin();
            Arena.Draw.DrawSpriteFull(MenuDraw.MenuTextures.BackgroundMenu, Arena.Draw.FullWindow, new Vault.Vector4(1f, 1f, 1f, fadeTimer));
            Arena.Renderer.Gui.End();
            quad.SetTexture(texture2D);
            quad.Draw();

            Arena.Renderer.Gui.Begin();
            // The skip hint sits 270 pixels from the right edge and 100 from the bottom, and fades
            // with the rest.
            Arena.Draw.DrawMenuButton(MenuDraw.MenuButtons.B, new Vault.Vector2(screen.x - 270, screen.y - 100), "Skip Intro", new Vault.Vector4(Arena.Draw.CurrentColor, fadeTimer), new Vault.Vector4(1f, 1f, 1f, fadeTimer), Arena.Draw.Font16);
            Arena.Renderer.Gui.End();
        }
    }
}
