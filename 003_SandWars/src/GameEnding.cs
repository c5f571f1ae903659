/*
 * Plays the end-of-game sequence. Player stats fade out while the outro text scrolls up, the
 * credits follow once the outro has risen far enough, and then everything fades and the state
 * moves on to the highscore screen. Update advances the scroll and stat timers, reads the skip
 * button and returns the next WarState. Draw renders the text into an offscreen target and
 * composes it over the menu background. Flags shared by both decide which part is showing, and
 * ResetEnding restores them so the sequence can run again.
 */
using System;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Color = Microsoft.Xna.Framework.Color;
using Microsoft.Xna.Framework.Input;
using Vault;

namespace SandWars
{
    public class GameEnding
    {
        /// <summary>
        /// Each entry is one outro line, drawn 40 pixels below the previous one.
        /// </summary>
        readonly string[] outroStrings =
            {
                "Thanks to your efforts the seed for colonization",
                " has been planted.",
                "",
                "The attacks has been fought off and the creatures",
                "are fleeing. No sightings has been reported but",
                "they are sure to return.",
                "",
                "Now the harvest and refinement of crystals can begin",
                "",
                "                        THE END                      ",
                };

        /// <summary>
        /// Paired by index with rightCreditStrings: entry i of both arrays is drawn on the same
        /// row, left at x 150 and right at x 550. Adding a line to one column therefore means
        /// adding a blank to the other to keep the rows aligned.
        /// </summary>
        readonly string[] leftCreditStrings =
            {
                "    Red Mesa Development Team",
                "Producer",
                "",
                "Art",
                "2D Artist",
                "",
                "",
                "Animators",
                "",
                "3D Artists",
                "",
                "Additional Graphics",
                "",
                "Code",
                "Ai Programmer",
                "",
                "Gameplay Programmers",
                "",
                "",
                "",
                "",
                "Lead Programmer",
                "",
                "Graphics Programmer",
                "",
                "",
                "Audio",
                "Composer & Sound Artist",
                "",
                "Testers",
                "",
                "",
                "",
                "Thank You",
                "",
                "",
                "",
                "",
                "               www.redmesa.example",
            };

        /// <summary>
        /// The last entry of this array decides when the credits end; see DrawCredits.
        /// </summary>
        readonly string[] rightCreditStrings =
            {
                "",
                "Anton Berg",
                "",
                "",
                "Mateo Ruiz Vega",
                "Oskar Lind",
                "",
                "Mateo Ruiz Vega",
                "",
                "Mateo Ruiz Vega",
                "",
                "Pablo Nyberg",
                "",
                "",
                "Henrik Ek Sandell",
                "",
                "Anton Berg",
                "Henrik Ek Sandell",
                "Tobias Wall",
                "Lars Dahl",
                "",
                "Anton Berg",
                "",
                "Tobias Wall",
                "Henrik Ek Sandell",
                "",
                "",
                "Viktor M Strand",
                "",
                "Jonas Falk",
                "Nils Aberg",
                "Olof Hallin",
                "",
                "We would like to thank our",
                "friends and family for their",
                "overwhelming support during",
                "the production of this game",
            };

        /// <summary>
        /// currentOutro and currentCredits select which text blocks Draw shows. loadRenderTarget
        /// makes the next Draw create the offscreen target and start the music.
        /// </summary>
        bool currentCredits;
        bool loadRenderTarget = true;
        bool currentOutro = true;

        RenderTarget2D renderTarget;
        private Texture2D texture2D;

        private Quad quad;

        /// <summary>
        /// Counts down at half the elapsed rate and doubles as the stats alpha, so starting from 5
        /// the stats are drawn for 10 seconds.
        /// </summary>
        private float fadeOutStatsTimer = 5f;
        /// <summary>
        /// Alpha for the background, text and skip button. Once fadeOut is set it drops by one per
        /// second, and the ending exits when it goes below zero.
        /// </summary>
        float fadeTimer = 1f;
        /// <summary>
        /// Pixels the outro and the credits have scrolled, each growing at 15 per second.
        /// </summary>
        private float travelingUp;
        private float travelingUpCredits;
        bool fadeOut;

        public GameEnding(ContentManager content)
        {
            quad = new Quad(-1.5f, -1f, 2.7f, 1.8f);
            ResetFlags();
        }

        /// <summary>
        /// Puts every flag and timer back to its starting value; called from the constructor and
        /// from ResetEnding.
        /// </summary>
        void ResetFlags()
        {
            fadeTimer = 1f;
            fadeOut = false;
            travelingUpCredits = 0f;
            travelingUp = 0f;
            loadRenderTarget = true;
            fadeOutStatsTimer = 5f;
            currentCredits = false;
            currentOutro = true;
        }

        /// <summary>
        /// Besides the flags, stops all particle systems and the menu and game music so the next
        /// screen starts quiet.
        /// </summary>
        void ResetEnding()
        {
            Arena.ParticleSystemManager.KillAllSystems();
            ResetFlags();

            Arena.SoundManager.StopSound(SoundCue.MenuMusic);
            Arena.SoundManager.StopSound(SoundCue.GameMusic);
        }

        private void UpdateTrophies()
        {
            if (Arena.Players.PlayerCount == 1)
            {
                Arena.TrophyChecker.CheckAgainstSelectedTrophy(TrophyCollection.FeelingThePain);
                Arena.TrophyChecker.CheckAgainstSelectedTrophy(TrophyCollection.IMadeThis);
            }
            else if (Arena.Players.PlayerCount == 2)
            {
                Arena.TrophyChecker.CheckAgainstSelectedTrophy(TrophyCollection.AlphaTeam);
            }

            Arena.TrophyChecker.CheckAgainstSelectedTrophy(TrophyCollection.Techguy);
            Arena.TrophyChecker.CheckAgainstSelectedTrophy(TrophyCollection.StoneSkin);
            Arena.TrophyChecker.CheckAgainstSelectedTrophy(TrophyCollection.Macyvers);
        }

        /// <summary>
        /// Once a fade-out has started, further presses are ignored. Otherwise the keyboard Y key,
        /// or the Y button on any active player's pad, starts it.
        /// </summary>
        public void UpdateInput()
        {
            if (!fadeOut)
            {
                if(Arena.Input.Pressed(Keys.Y))
                {
                    fadeOut = true;
                }

                for (int i = 0; i < Arena.Players.PlayerCount; i++)
                {
                    if (Arena.Input.Pressed((int) Arena.Players.PlayerInfo.Container[i].Index, Buttons.Y))
                    {
                        fadeOut = true;
                    }
                }
            }
        }

        /// <summary>
        /// The outro scroll and stat timer advance here, while the credit scroll advances in Draw.
        /// </summary>
        public WarState Update(float elapsed)
        {
            travelingUp += elapsed*15f;
            fadeOutStatsTimer -= elapsed*0.5f;

            if (fadeOut)
            {
                // With fadeTimer starting at 1 and 60 frames per second, the sequence exits about
                // 60 frames after a skip or the end of the credits.
                fadeTimer -= Arena.Elapsed;

                if (fadeTimer < 0f)
                {
                    // Also stops the intro music that Draw started and calls the shared fade
                    // before handing over to the highscore state.
                    ResetEnding();
                    Arena.SoundManager.StopSound(SoundCue.IntroMusic);
                    Arena.FadeAttributes.Fade(true);
                    return WarState.ExitToHighscore;
                }
            }

            UpdateInput();
            // Trophy checks run on every frame of the ending; which ones are checked depends on
            // whether one or two players took part.
            UpdateTrophies();

            return WarState.GameEnding;
        }

        public void Draw()
        {
            Arena.Draw.SetFullWindow();

            // Runs on the first Draw after a reset: starts the intro music and creates a
            // full-window colour target with no depth buffer for the scrolling text.
            if (loadRenderTarget)
            {
                Arena.SoundManager.PlaySound(SoundCue.IntroMusic, false);

                loadRenderTarget = false;
                renderTarget = new RenderTarget2D(Arena.Renderer.Graphics.Device, 
                    Arena.Draw.FullWindow.Width, 
                    Arena.Draw.FullWindow.Height, 
                    false,
                    SurfaceFormat.Color, DepthFormat.None);

                Arena.SoundManager.StopSound(SoundCue.GameMusic);
            }

            int height = Arena.Draw.FullWindow.Height;
            int width = Arena.Draw.FullWindow.Width;

            // Text starts 15 pixels above the window's bottom edge, and the skip button is placed
            // from the same reduced height.
            height -= 15;

            Arena.Renderer.Graphics.Device.BlendState = BlendState.NonPremultiplied;
            Arena.Renderer.Graphics.Device.SetRenderTarget(renderTarget);
            // The target is cleared to fully transparent black so that only the text covers the
            // background when the quad is drawn.
            Arena.Renderer.Graphics.Device.Clear(new Color(0, 0, 0, 0));
            Arena.Renderer.Gui.Begin();
            {
                if (fadeOutStatsTimer > 0f)
                {
                    DrawEndingKills();
                }
                
                if(currentOutro)
                {
                    DrawOutro(height);
                }

                if (currentCredits)
                {
                    // The credit scroll advances only while credits are shown, so it starts at
                    // zero when they appear.
                    travelingUpCredits += Arena.Elapsed * 15f;
                    DrawCredits(height);
                }
            }

            Arena.Renderer.Gui.End();

            Arena.Renderer.Graphics.Device.SetRenderTarget(null);
            Arena.Renderer.Graphics.Device.Clear(new Color(0, 0, 0, 0));
            // A RenderTarget2D is a Texture2D, so the frame just rendered is used directly as the
            // quad's texture.
            texture2D = renderTarget;

          
            Arena.Renderer.Gui.Begin();
                // The background is drawn first, with fadeTimer as alpha, so the text quad lands
                // on top of it.
                Arena.Draw.DrawSpriteFull(MenuDraw.MenuTextures.BackgroundMenu, Arena.Draw.FullWindow, new Vector4(1f, 1f, 1f, fadeTimer));
            Arena.Renderer.Gui.End();

            quad.SetTexture(texture2D);
            quad.Draw();

            Arena.Renderer.Gui.Begin();
                Arena.Draw.DrawMenuButton(MenuDraw.MenuButtons.Y,
                                          new Vector2(width - 200, height - 100),
                                          "Skip",
                                          new Vector4(Arena.Draw.CurrentColor, fadeTimer),
                                          new Vector4(1f, 1f, 1f, fadeTimer),
                                          Arena.Draw.Font18);
            Arena.Renderer.Gui.End();
        }

        /// <summary>
        /// Shows name, kills and score for every player. Player 0 sits on the left and every later
        /// player at the same right-hand spot. Player 1 is drawn in green instead of the current
        /// colour.
        /// </summary>
        private void DrawEndingKills()
        {
            Arena.Draw.SetFullWindow();
            Vector2 pos0;
            Vector2 pos1;
            Vector2 pos2;
            for (int i = 0; i < Arena.Players.PlayerCount; i++)
            {
                string kills = "Kills: " + Arena.Players.Player(i).TotalKills.ToString(Arena.Culture);
                string score = "Score: " + Arena.Players.Player(i).Score.ToString(Arena.Culture);
                string name = Arena.Players.PlayerInfo.Container[i].Name;

                if (i == 0)
                {
                    pos2 = new Vector2(150f, Arena.Draw.FullWindow.Height - 550);
                    pos0 = new Vector2(100f, Arena.Draw.FullWindow.Height - 500);
                    pos1 = new Vector2(100f, Arena.Draw.FullWindow.Height - 450);
                }
                else
                {
                    pos2 = new Vector2(Arena.Draw.FullWindow.Width - 350, Arena.Draw.FullWindow.Height - 550);
                    pos0 = new Vector2(Arena.Draw.FullWindow.Width - 300, Arena.Draw.FullWindow.Height - 500);
                    pos1 = new Vector2(Arena.Draw.FullWindow.Width - 300, Arena.Draw.FullWindow.Height - 450);
                }

                Vector3 dCol = Arena.Draw.CurrentColor;

                if (i == 1)
                    dCol = new Vector3(0f, 1f, 0f);

                Arena.Renderer.Gui.DrawString(Arena.Draw.Font24, name, pos2, new Vector4(dCol, fadeOutStatsTimer));
                Arena.Renderer.Gui.DrawString(Arena.Draw.Font24, kills, pos0, new Vector4(dCol, fadeOutStatsTimer));
                Arena.Renderer.Gui.DrawString(Arena.Draw.Font24, score, pos1, new Vector4(dCol, fadeOutStatsTimer));
            }
        }

        void DrawOutro(int height)
        {
            float done = 0f;

            for (int i = 0; i < outroStrings.Length; i++)
            {
                Arena.Renderer.Gui.DrawString(Arena.Draw.Font20, outroStrings[i],
                                 new Vector2(75f, (height + i*40) - travelingUp), new Vector4(Arena.Draw.CurrentColor, fadeTimer));

                // After the loop, done holds the y of the last outro line, and once it rises above
                // y 500 the credits start. Example with a 1080-pixel window: height is 1065 and
                // the last line (index 9) sits at 1065 + 360 − travelingUp. That falls below 500
                // when travelingUp passes 925, about 62 seconds at 15 pixels per second.
                done = ((height + i*40) - travelingUp);
            }

            if (done < 500f)
            {
                currentCredits = true;
            }
        }

        void DrawCredits(int height)
        {
            float done = 0f;
            for (int i = 0; i < leftCreditStrings.Length; i++)
            {
                Arena.Renderer.Gui.DrawString(Arena.Draw.Font20, leftCreditStrings[i],
                                 new Vector2(150f, (height + i * 40) - travelingUpCredits), new Vector4(Arena.Draw.CurrentColor, fadeTimer));
                done = ((height + i*40) - travelingUpCredits);
            }

            for (int i = 0; i < rightCreditStrings.Length; i++)
            {
                Arena.Renderer.Gui.DrawString(Arena.Draw.Font20, rightCreditStrings[i],
                                 new Vector2(550f, (height + i * 40) - travelingUpCredits), new Vector4(Arena.Draw.CurrentColor, fadeTimer));
                // The right-hand loop runs last, so done ends as the y of the last right-hand
                // line. When that line has scrolled past the top edge, the fade-out starts and
                // both text blocks are switched off.
                done = ((height + i * 40) - travelingUpCredits);
            }

            if (done < 0f)
            {
                fadeOut = true;
                currentCredits = false;
                currentOutro = false;
            }
        }
    }
}
