/*
 * Runs the between-rounds character screen: it hooks its background and foreground drawing into
 * the GUI, plays the stat-screen music, and shows a controller picture with a pulsing "Loading..."
 * until a fixed fade cycle ends. After that it shows each player's name, kills and score, plus the
 * current objective. Update must be called every frame; its first call subscribes the draw
 * handlers and Unload removes them, so each visit needs exactly one Unload before the next. Once
 * the background is no longer loading, a living player pressing A stops the stat music, starts the
 * game music and a fade, and returns WarState.War.
 */
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Vault;
using DalbeNo.Graphics;
using Microsoft.Xna.Framework.Audio;
using Vec2 = Vault.Vector2;
using Vec3 = Vault.Vector3;
using Vec4 = Vault.Vector4;
using Rectangle = Microsoft.Xna.Framework.Rectangle;

namespace SandWars
{
    public class CharacterScreen
    {
        /// <summary>
        /// One player's name, kill and score readout, placed on the left for index 0 and on the
        /// right for any other index.
        /// </summary>
        public class CharacterShow
        {
            #region Variables
            Vec2 killsPosition;
            Vec2 scorePosition;
            /// <summary>
            /// Alpha for the kills and score lines; it starts at 0 and only grows.
            /// </summary>
            float fadePlayerInfo;

            /// <summary>
            /// Inactive entries draw nothing; the owning screen sets this for joined players and
            /// clears it for dead ones.
            /// </summary>
            public bool Active;
            int index;
            #endregion

            #region Public methods
            public CharacterShow(ContentManager content, int playerIndex)
            {
                index = playerIndex;
                fadePlayerInfo = 0.0f;

                if (playerIndex == 0)
                    InitPlayer1(content);
                else
                    InitPlayer2(content);
            }

            void InitPlayer1(ContentManager content)
            {
                // Left column 100 px in from the edge, with kills 200 px and score 150 px above
                // the bottom of the viewport.
                killsPosition = new Vec2(100.0f, Arena.Renderer.Graphics.Device.Viewport.Height - 200.0f);
                scorePosition = new Vec2(100.0f, Arena.Renderer.Graphics.Device.Viewport.Height - 150.0f);
            }

            void InitPlayer2(ContentManager content)
            {
                // Right column starts 300 px in from the right edge, at the same heights as the
                // left column.
                killsPosition = new Vec2(Arena.Renderer.Graphics.Device.Viewport.Width - 300,
                                                    Arena.Renderer.Graphics.Device.Viewport.Height - 200.0f);
                scorePosition = new Vec2(Arena.Renderer.Graphics.Device.Viewport.Width - 300,
                                                    Arena.Renderer.Graphics.Device.Viewport.Height - 150.0f);
            }

            /// <summary>
            /// The name is drawn on every call with the caller's alpha. The stats fade in only
            /// while loading is false.
            /// </summary>
            public void Draw(bool loading, float playerNameFade)
            {
                if (!Active)
                    return;

                Vec3 color = Arena.Draw.CurrentColor;

                // The second player is always drawn in pure green; the first uses the menu's
                // current color.
                if (index == 1)
                    color = new Vec3(0f, 1f, 0f);

                //Draw Name
                Arena.Renderer.Gui.DrawString(Arena.Draw.Font30,
                                              Arena.Players.PlayerInfo.Container[index].Name.ToString(Arena.Culture),
                                              new Vec2(PositionHelper.CenterX(Arena.Players.PlayerInfo.Container[index].Name.ToString(Arena.Culture), Arena.Draw.Font30, Arena.Draw.PlayerPosition[index].x), Arena.Draw.PlayerPosition[index].y), new Vec4(color, playerNameFade));
                if (!loading)
                {
                    // Rises by 0.5 per second of Arena.Elapsed, so the stats reach full opacity
                    // after two seconds of non-loading frames. It is never reset or clamped here.
                    fadePlayerInfo += Arena.Elapsed * 0.5f;
                    //Draw kills
                    string playerKill = "Kills: " + Arena.Players.Player(index).TotalKills.ToString(Arena.Culture);
                    Arena.Renderer.Gui.DrawString(Arena.Draw.Font20,
                                                  playerKill,
                                                  killsPosition, new Vec4(color, fadePlayerInfo));

                    Arena.Renderer.Gui.DrawString(Arena.Draw.Font20,
                                                  string.Format("Score: {0}", Arena.Players.SaveData[index].Score),
                                                  scorePosition, new Vec4(color, fadePlayerInfo));
                }
            }
            #endregion
        }

        /// <summary>
        /// Phases of the opening controller and loading display, stepped by UpdateFade.
        /// </summary>
        enum ControllerState
        {
            FadeIn, Hold, FadeOut, Done, Count
        }

        /// <summary>
        /// When true, the next frame after background loading finishes hides dead players and
        /// prepares the character view. It is set back to true when leaving for the war.
        /// </summary>
        bool doDeathCheckup = true;
        private CharacterShow[] characterShow;

        bool backgroundIsLoading = false;
        public bool IsBackgroundLoading
        {
            get { return backgroundIsLoading; }
            set { backgroundIsLoading = value; }
        }

        /// <summary>
        /// Besides starting the music, this marks the first Update since construction or Unload,
        /// when the draw handlers are subscribed.
        /// </summary>
        bool startStatScreenMusic = true;
        /// <summary>
        /// Stays true until UpdateFade reaches Done. Unload does not reset it.
        /// </summary>
        private bool stillLoading = true;
        /// <summary>
        /// Alpha for the objective text and the Continue button; it grows at 0.5 per second and
        /// Unload resets it.
        /// </summary>
        private float fadeAmount;
        /// <summary>
        /// Seconds counter reused by each fade phase; it counts up in FadeIn and down in Hold and
        /// FadeOut.
        /// </summary>
        private float howToPlayTimer;
        /// <summary>
        /// Phase of the sine that pulses the "Loading..." text.
        /// </summary>
        private float sineValue;

        private ControllerState currentState;

        #region Public Methods
        public CharacterScreen(ContentManager content)
        {
            backgroundIsLoading = false;
            startStatScreenMusic = true;
            currentState = ControllerState.FadeIn;
            fadeAmount = 0.0f;

            #region Show Characters
            // Two displays are always built so DrawForeground can loop over both. Only the first
            // PlayerCount are activated, so PlayerCount is expected to be at most two.
            characterShow = new CharacterShow[2];

            for (int i = 0; i < 2; ++i)
            {
                characterShow[i] = new CharacterShow(content, i);
            }

            for (int i = 0; i < Arena.Players.PlayerCount; ++i)
            {
                characterShow[i].Active = true;
            }
            #endregion
        }

        /// <summary>
        /// FadeIn lasts just over 3 s. Hold then counts 2 s, but only on frames when the background
        /// is not loading. FadeOut counts 1 s and then Done is reached. With no loading delay that
        /// is about 6 s in all, for example about 360 frames at 60 fps.
        /// </summary>
        void UpdateFade(float elapsed)
        {
            //First fade in the window where you ask to press A to continue and show the controller
            switch (currentState)
            {
                case ControllerState.FadeIn:
                    howToPlayTimer += elapsed;
                    if (howToPlayTimer > 3.0f)
                    {
                        currentState = ControllerState.Hold;
                        howToPlayTimer = 2.0f;
                    }
                    break;

                case ControllerState.Hold:
                    // Hold freezes while the background loads, so FadeOut cannot begin before
                    // loading is finished.
                    if (!backgroundIsLoading)
                    {
                        howToPlayTimer -= elapsed;
                        if (howToPlayTimer < 0.0f)
                        {
                            currentState = ControllerState.FadeOut;
                            howToPlayTimer = 1.0f;
                        }
                    }
                    break;

                case ControllerState.FadeOut:
                    howToPlayTimer -= elapsed;
                    if (howToPlayTimer < 0.0f)
                    {
                        currentState = ControllerState.Done;
                        howToPlayTimer = 0.0f;
                    }
                    break;
            }
        }

        /// <summary>
        /// Returns WarState.CharacterScreen every frame until the fade cycle is Done, the
        /// background has loaded and a living player presses A.
        /// </summary>
        public WarState Update(float elapsed)
        {
            fadeAmount += elapsed * 0.5f;

            //Play statistics music
            if (startStatScreenMusic)
            {
                // Subscribed only on the first call after construction or Unload; Unload's
                // matching removal keeps the handlers from being added twice.
                Arena.Renderer.Gui.Background += DrawBackground;
                Arena.Renderer.Gui.Foreground += DrawForeground;
                startStatScreenMusic = false;
                Arena.SoundManager.PlaySound(SoundCue.StatScreen, true);
            }

            //Draw Loading before pressing 'A' to continue
            if (stillLoading)
            {
                UpdateFade(elapsed);
                if (currentState == ControllerState.Done)
                    stillLoading = false;

                // Nothing else is processed until the fade cycle has finished.
                return WarState.CharacterScreen;
            }

            // Runs once per visit, after loading, so players who died in the last round have their
            // readout hidden.
            if (!backgroundIsLoading && doDeathCheckup)
            {
                doDeathCheckup = false;
                for (int i = 0; i < Arena.Players.PlayerCount; ++i)
                {
                    if (Arena.Players.Player(i).IsDead)
                    {
                        characterShow[i].Active = false;
                    }
                }

                Arena.DustflyView.PrepareToDrawCharacters();
            }


            
            if (!backgroundIsLoading)
            {
                for (int i = 0; i < Arena.Players.PlayerCount; i++)
                {
                    // Only living players can continue. Because the keyboard A check sits inside
                    // this loop, it also works only while at least one player is alive.
                    if (!Arena.Players.Player(i).IsDead)
                    {
                        // The gamepad checked is the one stored in this player's info, not the
                        // loop counter.
                        int index = (int)Arena.Players.PlayerInfo.Container[i].Index;
                        // Input is ignored while a screen fade is running.
                        if (!Arena.Renderer.Fade.Fading)
                        {
                            if (Arena.Input.Pressed(index, Buttons.A) || Arena.Input.Pressed(Keys.A))
                            {
                                Arena.SoundManager.soundCues[(int)SoundCue.StatScreen].Stop(AudioStopOptions.Immediate);
                                Arena.SoundManager.PlaySound(SoundCue.GameMusic, true);
                                // Re-armed so the dead-player check runs again on the next visit
                                // to this screen.
                                doDeathCheckup = true;
                                System.GC.Collect();

                                Arena.SoundManager.StopSound(SoundCue.StatScreen);
                                Arena.FadeAttributes.Fade(true, WarState.CharacterScreen);
                                return WarState.War;
                            }
                        }
                    }
                }
            }

            return WarState.CharacterScreen;
        }

        /// <summary>
        /// Fills the window with the two menu backdrops at full opacity, then draws the controller
        /// picture centered and raised 35 px.
        /// </summary>
        void DrawBackground()
        {
            Arena.Renderer.Gui.Begin();
            Vec4 color = new Vec4(1f, 1f, 1f, 1f);

            Arena.Draw.SetFullWindow();
            Arena.Draw.DrawSpriteFull(MenuDraw.MenuTextures.BackgroundMenu, Arena.Draw.FullWindow, color);
            Arena.Draw.DrawSpriteFull(MenuDraw.MenuTextures.DustDevils, Arena.Draw.FullWindow, color);

            Arena.Draw.DrawSprite(MenuDraw.MenuTextures.ControllerTexture,
                                  new Vec2((int)(PositionHelper.ScreenWidth() / 2f) - (Arena.Draw.Size(MenuDraw.MenuTextures.ControllerTexture)).x / 2f,
                                  (int)(PositionHelper.ScreenHeight() / 2f - (Arena.Draw.Size(MenuDraw.MenuTextures.ControllerTexture)).y / 2f - 35f)));
            
            Arena.Renderer.Gui.End();
        }

        void DrawForeground()
        {
            // Despite their names, these hold the full viewport width and height; halving happens
            // where they are passed on.
            int middleWidth = Arena.Renderer.Graphics.Device.Viewport.Width;
            int middleHeight = Arena.Renderer.Graphics.Device.Viewport.Height;

            Arena.Renderer.Gui.Begin();

            // Both entries are drawn every frame; inactive ones return at once. While the
            // background loads, only names are shown.
            for (int i = 0; i < 2; i++)
                characterShow[i].Draw(backgroundIsLoading, 1f);

            // Passes the horizontal center and the bottom edge, which DrawObjective treats as its
            // anchors.
            DrawObjective(middleWidth / 2, middleHeight);

            if (!stillLoading)
            {
                // The Continue prompt sits 250 px from the right and 80 px from the bottom, fading
                // in with fadeAmount.
                Arena.Draw.DrawMenuButton(MenuDraw.MenuButtons.A, new Vec2(middleWidth - 250, middleHeight- 80), "Continue", new Vec4(Arena.Draw.CurrentColor, fadeAmount), new Vec4(Arena.Draw.CurrentColor, fadeAmount));
            }
            else
            {
                // At 4 radians per second one pulse takes about 1.57 s; the (sin + 1) / 2 alpha
                // stays between 0 and 1.
                sineValue += Arena.Elapsed * 4.0f;
                Arena.Renderer.Gui.DrawString(Arena.Draw.Font20,
                                              "Loading...", new Vec2(middleWidth / 2 - 60, middleHeight / 2 + 70), new Vec4(Arena.Draw.CurrentColor, (Math.Sin(sineValue) + 1.0f) / 2.0f));
            }

            Arena.Renderer.Gui.End();
        }

        /// <summary>
        /// Reverses Update's first-call setup so the next Update subscribes the handlers and
        /// restarts the music again.
        /// </summary>
        public void Unload()
        {
            Arena.DustflyView.UnloadCharacters();

            startStatScreenMusic = true;

            Arena.Renderer.Gui.Background -= DrawBackground;
            Arena.Renderer.Gui.Foreground -= DrawForeground;
            fadeAmount = 0.0f;
        }

        public void Draw()
        {
            Arena.DustflyView.Draw();
        }
        #endregion

        #region Private Methods
        private void DrawLoading() { }

        /// <summary>
        /// Alpha per phase is FadeIn timer/3 (0 to 1 over 3 s), Hold 1, FadeOut the timer itself (1
        /// to 0), and 0 in Done. The local fadeAmount hides the field of the same name.
        /// </summary>
        private void DrawHowToPlay(int middleWidth, int middleHeight)
        {
            float fadeAmount = 0.0f;

            switch (currentState)
            {
                case ControllerState.FadeIn:
                    fadeAmount = howToPlayTimer / 3.0f;
                    break;
                case ControllerState.Hold:
                    fadeAmount = 1.0f;
                    break;
                case ControllerState.FadeOut:
                    fadeAmount = howToPlayTimer;
                    break;
            }
            Vec4 color = new Vec4(1.0f, 1.0f, 1.0f, fadeAmount);

            //Draw keys/buttons/explanation
            Vec2 size = Arena.Draw.Size(MenuDraw.MenuTextures.ControllerTexture);
            // The controller is centered on the given point and lowered 90 px.
            Arena.Draw.DrawSprite(MenuDraw.MenuTextures.ControllerTexture,
                                  new Rectangle((int)(middleWidth - size.x / 2f),
                                  (int)(middleHeight - size.y / 2f + 90f), (int)size.x, (int)size.y), null, color);


            // During FadeOut the text fades with the controller; in other phases it pulses
            // instead.
            if (currentState == ControllerState.FadeOut)
            {
                //Draw Loading before pressing 'A' to continue
                Arena.Renderer.Gui.DrawString(Arena.Draw.Font20, 
                                              "Loading...",
                                              new Vec2(middleWidth * 2 - 200, middleHeight * 2 - 150), new Vec4(Arena.Draw.CurrentColor, color.w));
            }
            else
            {
                //Draw Loading before pressing 'A' to continue
                sineValue += Arena.Elapsed * 4.0f;
                // The text position doubles the arguments, so it is 200 px from the right and 150
                // px from the bottom only when half-screen values are passed.
                Arena.Renderer.Gui.DrawString(Arena.Draw.Font20,
                                              "Loading...",
                                              new Vec2(middleWidth * 2 - 200, middleHeight * 2 - 150), new Vec4(Arena.Draw.CurrentColor, (Math.Sin(sineValue) + 1.0f) / 2.0f));
            }
        }

        /// <summary>
        /// Here width is the horizontal center and height is the bottom edge. Objective lines sit
        /// 200, 170 and 140 px above the bottom, and the tip 70 px above it, all centered and faded
        /// with fadeAmount.
        /// </summary>
        private void DrawObjective(int width, int height)
        {
            string firstLine = string.Empty;
            // Second and third lines start null and are drawn only when an objective sets them;
            // the first line starts empty.
            string secondLine = null;
            string thirdLine = null;

            string tip = null;

            // Compared with 0, the enum's zero value. Only this branch adds icons, drawn 32 px
            // square on the tip's row at fixed offsets right of center.
            if (Arena.AssetManager.ObjectiveManager.Current == 0)
            {
                firstLine = "Defend the drill";
                secondLine = "long enough until it has finished";

                tip = "Tip: Collect cash     and health";
                Arena.Draw.DrawSprite(MenuDraw.MenuTextures.TipCash,
                           new Rectangle(width + 25,
                                         height - 70, 32, 32), null, new Vec4(1f, 1f, 1f, fadeAmount));

                Arena.Draw.DrawSprite(MenuDraw.MenuTextures.TipHealth,
                           new Rectangle(width + 260,
                                         height - 70, 32, 32), null, new Vec4(1f, 1f, 1f, fadeAmount));
            }
            else if (Arena.AssetManager.ObjectiveManager.Current == ObjectiveSettings.Objective.Survivors)
            {
                firstLine = "Defend the base and";
                secondLine = "transport the survivors";
                thirdLine = "to the drop off points";

                tip = "Tip: Steal pods from eachother";
            }
            else if (Arena.AssetManager.ObjectiveManager.Current == ObjectiveSettings.Objective.BuildBase)
            {
                firstLine = "Defend the base and";
                secondLine = "transport the undeployed turret";
                thirdLine = "to the drop off points";

                tip = "Tip: Place turrets strategically";
            }
            else if (Arena.AssetManager.ObjectiveManager.Current == ObjectiveSettings.Objective.OlMightyBasterd)
            {
                firstLine = "Destroy the giant worm";

                tip = "Tip: Shoot him";
            }

            Arena.Renderer.Gui.DrawString(Arena.Draw.Font20, tip, new Vec2(PositionHelper.CenterX(tip, Arena.Draw.Font20, width), height - 70), new Vec4(Arena.Draw.CurrentColor, fadeAmount));

            Arena.Renderer.Gui.DrawString(Arena.Draw.Font20, firstLine, new Vec2(PositionHelper.CenterX(firstLine, Arena.Draw.Font20, width), height - 200), new Vec4(Arena.Draw.CurrentColor, fadeAmount));

            if (secondLine != null)
            {
                Arena.Renderer.Gui.DrawString(Arena.Draw.Font20, secondLine, new Vec2(PositionHelper.CenterX(secondLine, Arena.Draw.Font20, width), height - 170), new Vec4(Arena.Draw.CurrentColor, fadeAmount));
            }

            if (thirdLine != null)
            {
                Arena.Renderer.Gui.DrawString(Arena.Draw.Font20, thirdLine, new Vec2(PositionHelper.CenterX(thirdLine, Arena.Draw.Font20, width), height - 140), new Vec4(Arena.Draw.CurrentColor, fadeAmount));
            }
        }
        #endregion
    }
}
