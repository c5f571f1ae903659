/*
 * Draws the in-game heads-up display over the 3D scene. Gui.Draw runs once per frame between Begin
 * and End of the GUI renderer. In that pass it draws each player's panel and any kill-multiplier
 * icon above the player, then objective health bars, the wave counter, the objective-alarm arrow
 * and the mission-complete banner. Each PlayerGui holds public counters that other code updates,
 * and it draws them from a layout that PlayerGuiData builds lazily. Each BarrierCheck is a small
 * per-player state machine that steps through multiplier levels as kills pass fixed thresholds and
 * times how long each new level's icon stays on screen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Vault;
using Vector2 = Vault.Vector2;
using Vector3 = Vault.Vector3;
using Vector4 = Vault.Vector4;

namespace SandWars
{
    public class Gui
    {
        #region Fields
        /// <summary>
        /// Layout data per side, indexed by PlayerIndex: slot 0 is the left player and slot 1 the
        /// right player.
        /// </summary>
        private PlayerGuiData[] mPlayerGuiData;
        /// <summary>
        /// Per-side GUI objects, filled by AddPlayerGui. Draw assumes each slot it reaches has been
        /// added.
        /// </summary>
        private PlayerGui[] mPlayerGuis;
        /// <summary>
        /// Multiplier tracker per player, indexed by the player loop counter in Draw.
        /// </summary>
        private BarrierCheck[] mBarrierCheck;
        /// <summary>
        /// Pixel offset applied to the objective health bar: left of the projected point on x and
        /// below it on y.
        /// </summary>
        private const int AdjustBar = 5;
        /// <summary>
        /// Reset to 1 once it drops below zero while the objective is under attack.
        /// </summary>
        float objectiveCoolDown = 0.5f;
        /// <summary>
        /// Seconds until the alarm sound may play again. It counts down every frame, so the alarm
        /// fires at most once per second of attack.
        /// </summary>
        float objectiveAlarm = 0.0f;
        /// <summary>
        /// Seconds spent in the completed-but-waiting state. It drives the pulsing alpha of the
        /// banner.
        /// </summary>
        float completedMission = 0.0f;
        /// <summary>
        /// Scratch list of digit textures, replaced on each wave draw.
        /// </summary>
        List<Texture2D> showNumbers = new List<Texture2D>();
        /// <summary>
        /// Reused each frame to test whether the attacked objective is on screen.
        /// </summary>
        Frustum frustum = new Frustum();
        /// <summary>
        /// Off-screen indicator pointing toward an attacked objective that is outside the view.
        /// </summary>
        Arrow arrow;
        #endregion

        #region Constructor
        public Gui()
        {
            // Both sides get fixed slots up front, so players can be added in any order.
            mPlayerGuiData = new PlayerGuiData[2];
            mPlayerGuis = new PlayerGui[2];
            arrow = new Arrow(Arena.Content);

            mBarrierCheck = new BarrierCheck[2];
            mBarrierCheck[(int)PlayerIndex.One] = new BarrierCheck(Arena.Content);
            mBarrierCheck[(int)PlayerIndex.Two] = new BarrierCheck(Arena.Content);

        }
        #endregion

        #region Methods



        /// <summary>
        /// Maps the left side to slot One and any other to slot Two. It creates fresh layout data
        /// and a PlayerGui there, replacing any earlier one in that slot, and returns the GUI so
        /// callers can update its counters.
        /// </summary>
        public PlayerGui AddPlayerGui(bool left)
        {
            int playerIndex = left ? (int)PlayerIndex.One : (int)PlayerIndex.Two;

            if (left)
            {
                mPlayerGuiData[playerIndex] = new PlayerGuiData();
                mPlayerGuis[playerIndex] = new PlayerGui(this, mPlayerGuiData[playerIndex]);
            }
            else
            {
                mPlayerGuiData[playerIndex] = new PlayerGuiData();
                mPlayerGuis[playerIndex] = new PlayerGui(this, mPlayerGuiData[playerIndex]);
            }
            return mPlayerGuis[playerIndex];
        }

        /// <summary>
        /// Projects a world point to screen pixels. It multiplies by the combined matrix as a row
        /// vector, divides by w to reach normalized device coordinates in -1..1, then maps x to
        /// 0..Width and flips y so +1 is the top row. For example, NDC (0, 1) on a 1280-wide
        /// viewport gives (640, 0).
        /// </summary>
        private static Vector2 CalculateWorldPosition(Vector3 position, Matrix4x4 viewProjection)
        {
            Vector4 position2d = new Vector4(position.x, position.y, position.z, 1.0f);
            position2d *= viewProjection;
            // The perspective divide is needed because viewProjection leaves w equal to depth.
            // Without it, points far from the camera would land off screen.
            position2d /= position2d.w;

            position2d.x = ((position2d.x + 1) / 2) * (Arena.Renderer.Graphics.Device.Viewport.Width);
            position2d.y = ((1 - position2d.y) / 2) * (Arena.Renderer.Graphics.Device.Viewport.Height);

            return new Vector2(position2d.x, position2d.y);

        }

        /// <summary>
        /// Draws the wave panel centered at the top, then the "current/total" digits beneath it. It
        /// is skipped in the WarBoss mode.
        /// </summary>
        private void DrawWaveInformation()
        {
            if (Arena.WarZone.Type != GameModeType.WarBoss)
            {

                Vector2 size = Arena.Draw.Size(MenuDraw.MenuTextures.WavePanel);
                Arena.Draw.DrawSprite(MenuDraw.MenuTextures.WavePanel, new Rectangle((int)(PositionHelper.HalfScreenWidth() - size.x / 2), 20, (int)size.x, (int)size.y), null,
                    new Vault.Vector4(1, 1, 1, 1));

                showNumbers.Clear();

                // CurrentWave is zero-based, so 1 is added for display.
                showNumbers = Arena.NumberBuilder.ProduceIntWave(Arena.EnemyManager.SpawnCoordinator.WaveMaster.CurrentWave + 1,
                    Arena.EnemyManager.SpawnCoordinator.WaveMaster.TotalWaves);

                // Half the width of the digit row at 25 px per glyph. For example, 4 glyphs give
                // 50, so the row spans width/2-50 to width/2+50.
                int center = ((25 * showNumbers.Count)) / 2;

                for (int i = 0; i < showNumbers.Count; i++)
                {
                    Arena.Renderer.Gui.DrawImage(showNumbers[i],
                        new Rectangle(((Arena.Renderer.Graphics.Device.Viewport.Width) / 2) - center + i * 25, 51, 25, 40), null,
                        new Vault.Vector4(1, 1, 1, 1));
                }
            }

        }

        public void ResetBarrier(int playerIndex)
        {
            mBarrierCheck[playerIndex].ResetBarriers();
        }

        /// <summary>
        /// Draws a frame and a green fill under an objective's projected position. The fill is
        /// inset 2 px on every side and scaled by health.
        /// </summary>
        private void DrawHealthBar(ObjectiveItem item, Matrix4x4 viewProjection)
        {
            float healthRatio = item.Health();

            // Converts a 0..100 health value to a 0..1 fraction. For example, health 50 with a 104
            // px bar gives a fill of 0.5*(104-4) = 50 px.
            float healthLeft = (healthRatio * 1.0f / 100.0f);
            Vector2 position = CalculateWorldPosition(item.ObjectiveHealthInfo.Position, viewProjection);
            Vector2 size = item.ObjectiveHealthInfo.Size;

            Arena.Draw.DrawSprite(MenuDraw.MenuTextures.EnemyHealthBar,
                       new Rectangle((int)position.x - AdjustBar, (int)position.y + AdjustBar,
                           (int)(size.x), (int)(size.y)), null,
                       new Vault.Vector4(1, 1, 1, 1));

            Arena.Draw.DrawSprite(MenuDraw.MenuTextures.EnemyHealth,
                        new Rectangle((int)position.x - AdjustBar + 2, (int)position.y + AdjustBar + 2,
                            (int)(healthLeft * (size.x - 4)),
                            (int)(size.y - 4)), null,
                        new Vault.Vector4(0, 1, 0, 1));
        }

        /// <summary>
        /// Per-frame HUD pass. Every draw call must stay between Begin and End, and later draws
        /// appear over earlier ones.
        /// </summary>
        public void Draw(float fps)
        {
            Matrix4x4 projection = Arena.Camera.Projection;
            Matrix4x4 view = Arena.Camera.View;
            // Row-vector convention: view is applied first, then projection.
            Matrix4x4 viewProjection = view * projection;

            Arena.Renderer.Gui.Begin();

            for (int i = 0; i < Arena.Players.PlayerCount; i++)
            {
                // The GUI slot follows the player's side rather than the player's position in the
                // list.
                int playerIndex = Arena.Players.Player(i).Left ? 0 : 1;

                this.mPlayerGuis[playerIndex].Draw(i, Arena.NumberBuilder);

                // Advances the multiplier state and returns the icon to show. The result is null
                // when no level is being announced, because the None texture slot is never loaded.
                Texture2D showMultiplier = mBarrierCheck[i].ShowMultiplier((int)this.mPlayerGuis[playerIndex].Kills, Arena.Elapsed, i);
                // Runs from 0.5 to 1.5 while an icon is shown.
                float showMultRemaining = mBarrierCheck[i].GetRemaining();
                Vector2 worldPosition = CalculateWorldPosition(Arena.Players.Player(i).Position(), viewProjection);

                if (showMultiplier != null)
                {
                    // The icon grows and rises as the display time runs. At 0.5 it is 39 px
                    // square, 35 px above the player; at 1.5 it is 54 px, 55 px above. It fades
                    // through AlphaLeft.
                    Arena.Renderer.Gui.DrawImage(showMultiplier,
                   new Rectangle((int)worldPosition.x, (int)(worldPosition.y - 25 - showMultRemaining * 20),
                       (int)(32 + showMultRemaining * 15), (int)(32 + showMultRemaining * 15)), null,
                   new Vault.Vector4(1, 1, 1, mBarrierCheck[i].AlphaLeft));
                }
            }

            for (int i = 0; i < Arena.AssetManager.LevelItems.Count; i++)
            {
                // Only items flagged as objectives are cast to ObjectiveItem, so the cast relies
                // on that flag matching the runtime type.
                if (Arena.AssetManager.LevelItems[i].itemInfo.ability == ItemAbility.Objective)
                {
                    ObjectiveItem item = (ObjectiveItem)Arena.AssetManager.LevelItems[i];
                    DrawHealthBar(item, viewProjection);
                }
            }


            DrawWaveInformation();

            objectiveAlarm -= Arena.Elapsed;

            // UnderAttack is cleared as soon as it is read. The alarm, cooldown and arrow
            // therefore act only on frames where the flag was set again since the last draw.
            if (Arena.AssetManager.ObjectiveManager.UnderAttack)
            {
                Arena.AssetManager.ObjectiveManager.UnderAttack = false;

                objectiveCoolDown -= Arena.Elapsed;

                if (objectiveAlarm < 0)
                {
                    Arena.SoundManager.PlayFrequentSoundWhenReady(SoundUnits.Alarm);
                    objectiveAlarm = 1.0f;
                }

                if (objectiveCoolDown < 0.0f)
                {
                    objectiveCoolDown = 1.0f;
                }

                Vector3 position = Arena.AssetManager.ObjectiveManager.Position;

                frustum.Set(Arena.Camera.View * Arena.Camera.Projection);
                // Tests a 0.5-radius sphere at the objective against the current camera frustum.
                // The arrow is drawn only when the sphere is fully outside it.
                IntersectResult result = frustum.Intersect(new Sphere(0.5f), position);

                if (result == IntersectResult.Outside)
                {

                    // The arrow is given only the x and y of the objective position.
                    arrow.Update(new Vector2(position.x, position.y));

                    // The arrow is rotated about its own center by its current angle.
                    Arena.Renderer.Gui.DrawImage(arrow.Texture,
                        arrow.Destination(), arrow.Source(),
                        new Vector4(1, 1, 1, 1), arrow.Angle,
                        new Vector2(arrow.Width / 2, arrow.Height / 2));


                }

            }

            // The banner is suppressed if the objective has failed, even while the zone waits
            // after completion.
            if (Arena.WarZone.CompletedButWait && !Arena.AssetManager.ObjectiveManager.HasFailed)
            {
                completedMission += Arena.Elapsed;
                Arena.Draw.SetFullWindow();
                // The alpha |sin(t*pi)| pulses once per second: 0 at t=0, 1 at t=0.5, 0 again at
                // t=1.
                Arena.Renderer.Gui.DrawString(Arena.Draw.Font30, "MISSION COMPLETED", new Vector2(Arena.Draw.FullWindow.Width / 2 - 60,
                    Arena.Draw.FullWindow.Height / 2 - 10), new Vector4(Arena.Draw.CurrentColor, Vault.Math.Abs(Vault.Math.Sin(completedMission * (float)System.Math.PI))));
            }
            Arena.Renderer.Gui.End();
        }
        #endregion

        #region Classes

        /// <summary>
        /// Tracks one player's score-multiplier level, X1 through X8, against kill thresholds, and
        /// times the display of each newly reached level.
        /// </summary>
        private class BarrierCheck
        {
            /// <summary>
            /// Index into the texture and barrier arrays. None is slot 0 and is never given a
            /// texture; Count sizes the arrays.
            /// </summary>
            private enum MultiplierX
            {
                None,
                X1,
                X2,
                X4,
                X8,
                Count
            }

            /// <summary>
            /// One multiplier level: the kill count that must be exceeded, and whether that level
            /// has already been announced.
            /// </summary>
            private struct Barrier
            {
                public int Threshold;
                public bool Reached;
            }

            #region Fields
            private Barrier[] mBarrier;
            /// <summary>
            /// Seconds left before ResetBarriers may drop back to X1 again. The update methods
            /// count it down.
            /// </summary>
            float allowShow1x = 1.0f;

            Texture2D[] mMultiplierBlue = new Texture2D[(int)MultiplierX.Count];
            Texture2D[] mMultiplierGreen = new Texture2D[(int)MultiplierX.Count];
            /// <summary>
            /// Seconds into the current icon display. The value 1.5 means no icon is showing, so
            /// nothing is shown at start.
            /// </summary>
            float showMultiplierTime = 1.5f;
            /// <summary>
            /// Icon opacity. It falls by elapsed time while shown, from 1 to about 0 over the
            /// one-second window.
            /// </summary>
            float alphaLeft = 1.0f;
            /// <summary>
            /// Current level index, starting at X1.
            /// </summary>
            int currentBarrier = (int)MultiplierX.X1;
            #endregion

            #region Constructor
            public BarrierCheck(ContentManager contentManager)
            {
                mMultiplierBlue[(int)MultiplierX.X1] = contentManager.Load<Texture2D>("Gui\\MultiplierX1Blue");
                mMultiplierBlue[(int)MultiplierX.X2] = contentManager.Load<Texture2D>("Gui\\MultiplierX2Blue");
                mMultiplierBlue[(int)MultiplierX.X4] = contentManager.Load<Texture2D>("Gui\\MultiplierX4Blue");
                mMultiplierBlue[(int)MultiplierX.X8] = contentManager.Load<Texture2D>("Gui\\MultiplierX8Blue");

                // The green textures live in the same slots as the blue ones, so currentBarrier
                // indexes either set.
                mMultiplierGreen[(int)MultiplierX.X1] = contentManager.Load<Texture2D>("Gui\\Multiplier1Green");
                mMultiplierGreen[(int)MultiplierX.X2] = contentManager.Load<Texture2D>("Gui\\Multiplier2Green");
                mMultiplierGreen[(int)MultiplierX.X4] = contentManager.Load<Texture2D>("Gui\\Multiplier4Green");
                mMultiplierGreen[(int)MultiplierX.X8] = contentManager.Load<Texture2D>("Gui\\Multiplier8Green");


                // Thresholds are strict lower bounds: more than 5 kills reaches X2, more than 8
                // reaches X4 and more than 15 reaches X8.
                mBarrier = new Barrier[(int)MultiplierX.Count];
                mBarrier[(int)MultiplierX.X1].Reached = false;
                mBarrier[(int)MultiplierX.X1].Threshold = 0;

                mBarrier[(int)MultiplierX.X2].Reached = false;
                mBarrier[(int)MultiplierX.X2].Threshold = 5;

                mBarrier[(int)MultiplierX.X4].Reached = false;
                mBarrier[(int)MultiplierX.X4].Threshold = 8;

                mBarrier[(int)MultiplierX.X8].Reached = false;
                mBarrier[(int)MultiplierX.X8].Threshold = 15;
            }
            #endregion

            #region Methods


            public float AlphaLeft
            {
                get { return this.alphaLeft; }
            }

            /// <summary>
            /// Returns the display timer, used by Draw to scale and lift the icon.
            /// </summary>
            public float GetRemaining()
            {
                return showMultiplierTime;
            }

            /// <summary>
            /// While a display window is open, it keeps returning the current level's icon and
            /// advances the timer and fade. Otherwise it checks only the next level up, so large
            /// jumps in kills climb one level per one-second window. For example, 20 kills from X1
            /// shows X2, then X4, then X8 over three windows.
            /// </summary>
            private Texture2D UpdateBlueMultiplier(int kills, float elapsed)
            {
                if (allowShow1x > 0.0f)
                {
                    allowShow1x -= elapsed;
                }

                if (showMultiplierTime < 1.5f)
                {
                    alphaLeft -= elapsed;
                    showMultiplierTime += elapsed;
                    return mMultiplierBlue[currentBarrier];
                }
                else
                {
                    // X8 is the top level, so this guards the currentBarrier + 1 lookup from
                    // reaching the Count slot.
                    if (currentBarrier >= (int)MultiplierX.X8)
                    {
                        return mMultiplierBlue[(int)MultiplierX.None];
                    }

                    if (kills > mBarrier[currentBarrier + 1].Threshold && mBarrier[currentBarrier + 1].Reached == false)
                    {
                        this.alphaLeft = 1.0f;
                        // Starting at 0.5 rather than 0 gives a one-second window before the timer
                        // reaches 1.5.
                        this.showMultiplierTime = 0.5f;
                        this.mBarrier[currentBarrier + 1].Reached = true;
                        currentBarrier++;

                        return mMultiplierBlue[currentBarrier];
                    }
                    // Returns the null None slot, which tells Draw to draw nothing.
                    return mMultiplierBlue[(int)MultiplierX.None];
                }
            }

            /// <summary>
            /// Same state machine as the blue version, but returns green icons. Both share this
            /// instance's timers and level.
            /// </summary>
            private Texture2D UpdateGreenMultiplier(int kills, float elapsed)
            {
                if (allowShow1x > 0.0f)
                {
                    allowShow1x -= elapsed;
                }

                if (showMultiplierTime < 1.5f)
                {
                    alphaLeft -= elapsed;
                    showMultiplierTime += elapsed;
                    return mMultiplierGreen[currentBarrier];
                }
                else
                {
                    if (currentBarrier >= (int)MultiplierX.X8)
                    {
                        return mMultiplierGreen[(int)MultiplierX.None];
                    }

                    if (kills > mBarrier[currentBarrier + 1].Threshold && mBarrier[currentBarrier + 1].Reached == false)
                    {
                        this.alphaLeft = 1.0f;
                        this.showMultiplierTime = 0.5f;
                        this.mBarrier[currentBarrier + 1].Reached = true;
                        currentBarrier++;

                        return mMultiplierGreen[currentBarrier];
                    }
                    return mMultiplierGreen[(int)MultiplierX.None];
                }
            }

            /// <summary>
            /// Index 0 selects the blue icon set and any other index the green set.
            /// </summary>
            public Texture2D ShowMultiplier(int kills, float elapsed, int index)
            {
                if (index == 0) //blue
                {
                    return UpdateBlueMultiplier(kills, elapsed);
                }
                else
                {
                    return UpdateGreenMultiplier(kills, elapsed);
                }


            }

            /// <summary>
            /// Clears every Reached flag. It also drops the level back to X1 and shows the X1 icon
            /// for one second, but only if the level is above X1 and at least one second has passed
            /// since the last such drop.
            /// </summary>
            public void ResetBarriers()
            {
                for (int i = 0; i < mBarrier.Length; i++)
                {
                    mBarrier[i].Reached = false;
                }

                if (currentBarrier == (int)MultiplierX.X1)
                {
                    return;
                }
                else
                {
                    // If this guard blocks the drop, the flags stay cleared but the current level
                    // is kept.
                    if (allowShow1x <= 0.0f)
                    {
                        allowShow1x = 1.0f;
                        alphaLeft = 1.0f;
                        showMultiplierTime = 0.5f;
                        currentBarrier = (int)MultiplierX.X1;
                    }

                }



            }

            #endregion
        }

        /// <summary>
        /// Holds one player's HUD counters as public fields that game code writes directly, and
        /// draws them each frame using positions from its PlayerGuiData.
        /// </summary>
        public class PlayerGui
        {
            public long TotalKills = 0;
            public long Kills = 0;
            public long Score = 0;
            public int Health = 100;
            public long Crystals = 0;
            public int TravelDistance = 0;
            public int ScoreMultiplier = 1;
            public int Lives = 3;
            /// <summary>
            /// Fades by 0.25 per second, so the lives row disappears four seconds after being set
            /// to 1.
            /// </summary>
            public float livesAlpha = 1.0f;
            /// <summary>
            /// Crystal icon and count opacity, which fades at the same rate as livesAlpha.
            /// </summary>
            public float crystalAlpha = 1.0f;
            #region Fields
            /// <summary>
            /// Becomes true after the first Draw builds the layout. The index and viewport seen on
            /// that first call fix the colors and positions from then on.
            /// </summary>
            private bool initialized = false;
            public Multiplier mMultiplier;
            private Gui mGui;
            private PlayerGuiData mGuiData;
            /// <summary>
            /// Scratch list of digit textures, replaced by each draw helper.
            /// </summary>
            private List<Texture2D> showNumbers = new List<Texture2D>();
            private MenuDraw.MenuTextures lifePanelName = MenuDraw.MenuTextures.LifePanelBlue;
            private MenuDraw.MenuTextures extraLives = MenuDraw.MenuTextures.LifeCounterBlue;
            #endregion

            #region Constructor
            public PlayerGui(Gui gui, PlayerGuiData guiData)
            {
                mGuiData = guiData;
                mMultiplier = new Multiplier();
                mGui = gui;

            }
            #endregion

            #region Methods


            /// <summary>
            /// Draws the score panel, then the score digits at 25 px per glyph, starting 75 px
            /// right of ScorePosition. Player 0 uses blue digits and the other player green.
            /// </summary>
            private void DrawScore(NumberBuilder numberBuilder, int index)
            {
                Vector2 size = Arena.Draw.Size(mGuiData.ScorePanel);
                Arena.Draw.DrawSprite(mGuiData.ScorePanel, new Rectangle((int)mGuiData.ScorePanelPosition.x, (int)mGuiData.ScorePanelPosition.y, (int)size.x, (int)size.y), null,
                    new Vault.Vector4(1, 1, 1, 1));

                showNumbers.Clear();
                if (index == 0)
                {
                    showNumbers = numberBuilder.ProduceIntBlue((int)this.Score, 0, 8);
                }
                else
                {
                    showNumbers = numberBuilder.ProduceIntGreen((int)this.Score, 0, 8);
                }
                for (int i = 0; i < showNumbers.Count; i++)
                {
                    Arena.Renderer.Gui.DrawImage(showNumbers[i],
                        new Rectangle(((int)mGuiData.ScorePosition.x + 75) + i * 25, (int)mGuiData.ScorePosition.y, 25, 40), null,
                        new Vault.Vector4(1, 1, 1, 1));
                }
            }

            /// <summary>
            /// Draws one life icon per remaining life in a row. Each is spaced by the blue
            /// counter's width, whichever color is used.
            /// </summary>
            public void DrawLives(NumberBuilder numberBuilder)
            {
                Vector2 size = Arena.Draw.Size(MenuDraw.MenuTextures.LifeCounterBlue);
                for (int i = 0; i < Lives; i++)
                {
                    Arena.Draw.DrawSprite(extraLives, new Rectangle((int)(mGuiData.LivesPosition.x) + i * (int)size.x, (int)mGuiData.LivesPosition.y, (int)size.x, (int)size.y), null,
                        new Vault.Vector4(1, 1, 1, livesAlpha));
                }
            }

            /// <summary>
            /// Draws the crystal icon at 1.5 times its size, then the crystal count.
            /// </summary>
            private void DrawCrystals(NumberBuilder numberBuilder, int index)
            {
                Vector2 size = Arena.Draw.Size(MenuDraw.MenuTextures.Crystal) * 1.5f;
                int center = 0;
                Arena.Draw.DrawSprite(MenuDraw.MenuTextures.Crystal, new Rectangle((int)mGuiData.CrystalPosition.x, (int)mGuiData.CrystalPosition.y, (int)(size.x), (int)(size.y)), null,
                    new Vault.Vector4(255, 255, 255, crystalAlpha));

                showNumbers.Clear();
                if (index == 0)
                {
                    showNumbers = numberBuilder.ProduceIntBlueWithoutZeros((int)this.Crystals, 5, 8);
                }
                else
                {
                    showNumbers = numberBuilder.ProduceIntGreenWithoutZeros((int)this.Crystals, 5, 8);
                    // For the second player the digits are shifted left by their total width, so
                    // the row ends at CrystalCountPosition.x. For example, 3 digits shift by 75
                    // px. The first player's row starts there instead.
                    center = showNumbers.Count * 25;
                }

                for (int i = 0; i < showNumbers.Count; i++)
                {
                    Arena.Renderer.Gui.DrawImage(showNumbers[i],
                       new Rectangle((int)(mGuiData.CrystalCountPosition.x + i * 25) - center, (int)mGuiData.CrystalCountPosition.y, 25, 25), null,
                       new Vault.Vector4(1, 1, 1, crystalAlpha));
                }



            }

            /// <summary>
            /// Draws the life panel at 75% size, then the health digits roughly centered 35 px
            /// right of HealthTextPosition.x.
            /// </summary>
            private void DrawHealth(NumberBuilder numberBuilder, int index)
            {

                Vector2 size = Arena.Draw.Size(lifePanelName);
                size *= .75f;
                Arena.Draw.DrawSprite(lifePanelName, new Rectangle((int)mGuiData.HealthPosition.x, (int)mGuiData.HealthPosition.y, (int)(size.x), (int)(size.y)), null,
                    new Vault.Vector4(1, 1, 1, 1));

                showNumbers.Clear();
                if (index == 0)
                {
                    showNumbers = numberBuilder.ProduceIntBlueWithoutZeros(Health, 5, 8);
                }
                else
                {
                    showNumbers = numberBuilder.ProduceIntGreenWithoutZeros(Health, 5, 8);
                }
                // Each glyph is 40 px wide but spaced 35 px apart, so neighbors overlap by 5 px.
                // For example, 3 digits start at x+35-60 = x-25.
                int center = (int)(mGuiData.HealthTextPosition.x + 35 - showNumbers.Count * 40 / 2);

                for (int i = 0; i < showNumbers.Count; i++)
                {
                    Arena.Renderer.Gui.DrawImage(showNumbers[i],
                       new Rectangle(center + i * 35, (int)(mGuiData.HealthTextPosition.y - 14), 40, 50), null,
                       new Vault.Vector4(1, 1, 1, 1));
                }




            }

            /// <summary>
            /// Shown while health is zero or below. It shows "Dead" when the player is flagged
            /// dead, and otherwise a countdown of whole seconds from restartTimer, with the
            /// fraction dropped.
            /// </summary>
            private void PlayerDeathDraw(int index)
            {
                if (Arena.Players.Player(index).IsDead)
                {
                    Arena.Renderer.Gui.DrawString(Arena.Draw.Font20, "Dead", mGuiData.Dead, new Vector4(Arena.Draw.CurrentColor, 1));
                }
                else
                {
                    string message = ("Restarting in " + ((int)Arena.Players.Player(index).restartTimer).ToString(Arena.Culture));
                    Arena.Renderer.Gui.DrawString(Arena.Draw.Font18, message, mGuiData.Dead, new Vector4(
                               Arena.Draw.CurrentColor, 1));
                }
            }

            /// <summary>
            /// Builds the layout on first use, then draws either the death view with lives or the
            /// normal panel. Crystals and lives are drawn only while their fading alpha is above
            /// zero.
            /// </summary>
            public void Draw(int index, NumberBuilder numberBuilder)
            {


                if (!initialized)
                {

                    // The layout is built from the viewport in effect on the first draw.
                    Vector4 bounds = new Vector4(Arena.Renderer.Graphics.Device.Viewport.X, Arena.Renderer.Graphics.Device.Viewport.Y,
                        Arena.Renderer.Graphics.Device.Viewport.Width, Arena.Renderer.Graphics.Device.Viewport.Height);

                    if (index == 0)
                    {
                        extraLives = MenuDraw.MenuTextures.LifeCounterBlue;
                        lifePanelName = MenuDraw.MenuTextures.LifePanelBlue;

                        mGuiData.BuildPlayer1Gui(mGui, bounds);
                    }
                    else
                    {
                        extraLives = MenuDraw.MenuTextures.LifeCounterGreen;
                        lifePanelName = MenuDraw.MenuTextures.LifePanelGreen;
                        mGuiData.BuildPlayer2Gui(mGui, bounds);
                    }



                    initialized = true;

                }

                // A dead or restarting player skips the score, health and crystals. The lives row
                // is forced fully visible, so after respawn it fades out again from 1.
                if (Arena.Players.Player(index).Health <= 0)
                {

                    PlayerDeathDraw(index);
                    this.livesAlpha = 1.0f;
                    DrawLives(numberBuilder);

                    return;
                }

                // Clamps the displayed health to 100 before drawing. The stored field is changed
                // too.
                if (Health > 100)
                {
                    Health = 100;
                }

                // Recomputed every live frame from the player's kill count. It is not recomputed
                // while the player is at zero health.
                ScoreMultiplier = Multiplier.CalcMultiplier(Arena.Players.Player(index).Kills);
                DrawScore(numberBuilder, index);
                DrawHealth(numberBuilder, index);

                if (crystalAlpha > 0)
                {
                    crystalAlpha -= Arena.Elapsed * 0.25f;
                    DrawCrystals(numberBuilder, index);
                }

                if (livesAlpha > 0)
                {
                    livesAlpha -= Arena.Elapsed * 0.25f;
                    DrawLives(numberBuilder);
                }

            }
            #endregion
        }


        #endregion
    }
}
