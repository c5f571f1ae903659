/*
 * Shows a trophy screen with ten tiles in two rows of five, a movable highlight, and help text for
 * the selected tile. The constructor builds each tile once from the name and help arrays, which
 * share its index. The direction handlers act only for the active player and only change
 * currentSelect. Draw reads currentSelect to outline the chosen tile and print its help lines, and
 * it marks each tile taken or untaken from player one's acquiredTrophies flags. Back returns to
 * the title screen, while Update and Enter keep the game in the menu state.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Vault;
using Vector2 = Vault.Vector2;
using Vector4 = Vault.Vector4;

namespace SandWars
{
    internal class Trophies : MenuPiece
    {
        /// <summary>
        /// Holds one trophy's help lines in a new array filled element by element, so later edits
        /// to the caller's array do not reach it.
        /// </summary>
        private class HelpStrings
        {
            public string[] Help { get; private set; }

            public HelpStrings(string[] helpStrings)
            {
                Help = new string[helpStrings.Length];
                for (int i = 0; i < helpStrings.Length; i++)
                {
                    Help[i] = helpStrings[i];

                }
            }

        }

        /// <summary>
        /// Describes one tile on screen: its top-left position, its title, a 128 by 192 draw
        /// rectangle and its own copy of the help lines.
        /// </summary>
        private class Trophy
        {
            public Trophy(Vector2 position, string called, string[] needToBeDone)
            {
                Position = position;
                Name = called;
                // The rectangle takes the position truncated to whole pixels and has a fixed size,
                // so every tile is the same size whatever the texture.
                Destination = new Rectangle((int)position.x, (int)position.y, 128, 192);
                Help = new string[needToBeDone.Length];
                for (int i = 0; i < needToBeDone.Length; i++)
                {
                    Help[i] = needToBeDone[i];
                }
            }

            public Vector2 Position { get; private set; }
            public string Name { get; private set; }
            public string[] Help { get; private set; }
            public Rectangle Destination { get; private set; }
        }

        /// <summary>
        /// Index of the highlighted tile, kept between 0 and TrophyNumber - 1. Tiles are stored row
        /// by row, five per row, so index / 5 is the row.
        /// </summary>
        int currentSelect = 0;

        /// <summary>
        /// symbolNames and symbolHelp must line up with symbols and acquiredTrophies by index. Each
        /// needs at least TrophyNumber entries, or BuildSymbols throws IndexOutOfRangeException.
        /// </summary>
        string[] symbolNames = { "Feeling The Pain", "Streaker", "Stone Skin", "Protector", "I Made This",
                                   "Alpha Team", "Weapon Specialist", "Short Distance", "Tech Guy", "Cleansing The Sands" };

        HelpStrings[] symbolHelp = { new HelpStrings(new string[] { "1 player campaign completed" }),
                                  new HelpStrings(new string[] { "Killed 60 enemies in a row", "without being hit" }),
                                  new HelpStrings(new string[] { "Survived a campaign", "without losing a life" }),
                                  new HelpStrings(new string[] { "Complete all levels without", "the base being hit" }),
                                  new HelpStrings(new string[] { "Score more than the developer","550674 points single player" }),
                                  new HelpStrings(new string[] { "Co-op campaign completed" }), 
                                  new HelpStrings(new string[] { "Survived with only laser lvl 1" }),
                                  new HelpStrings(new string[] { "Traveled 65532 distance" }),
                                  new HelpStrings(new string[] { "Bought all upgrades" }),
                                  new HelpStrings(new string[] { "Killed 250 enemies"}) };

        public static int CollectedTrophies;

        /// <summary>
        /// Sets the loop bounds, the wrap-around points and the counter's total, and the up/down
        /// steps of 5 assume rows of five.
        /// </summary>
        const int TrophyNumber = 10;
        Trophy[] symbols = new Trophy[TrophyNumber];

        public Trophies(MenuDraw menuDraw, Viewport view)
            : base(menuDraw)
        {
            BuildSymbols();
        }

        /// <summary>
        /// lineCount starts at -1 so that the first item, where itemCount % 5 is 0, moves it to row
        /// 0. Every fifth item resets the column to 0 and starts a new row. For example, i = 7
        /// lands on row 1, column 2, at x = 80 + 2*230 = 540 and y = 170 + 230 = 400.
        /// </summary>
        private void BuildSymbols()
        {
            float hMargin = 80.0f;
            float vMargin = 170.0f;
            int lineCount = -1;
            int itemCount = 0;
            for (int i = 0; i < TrophyNumber; i++)
            {
                if (itemCount % 5 == 0)
                {
                    itemCount = 0;
                    lineCount++;
                }
                symbols[i] = new Trophy(new Vector2(hMargin + itemCount * 230, vMargin + lineCount * 230), symbolNames[i], symbolHelp[i].Help);
                itemCount++;
            }

        }

        #region Public Methods

        /// <summary>
        /// Enter has no action here and only keeps the game in the menu state.
        /// </summary>
        public override GameState PressEnter(PlayerIndex indexPressed)
        {
            return GameState.Menu;
        }

        /// <summary>
        /// Only the active player can leave. The sound is played before the menu state changes to
        /// the title screen.
        /// </summary>
        public override void PressBack(PlayerIndex indexPressed)
        {
            if (indexPressed == Arena.Players.ActivePlayer)
            {
                Arena.SoundManager.PlaySound(SoundCue.MenuChoose, false);
                Menu.MenuState = MenuState.TitleScreen;
            }
        }

        /// <summary>
        /// Moving left from 0 wraps to the last tile, 9, and the jump sound plays even when it
        /// wraps.
        /// </summary>
        public override void PressLeft(PlayerIndex indexPressed)
        {
            if (indexPressed == Arena.Players.ActivePlayer)
            {
                currentSelect--;
                Arena.SoundManager.PlaySound(SoundCue.MenuJump, false);
                if (currentSelect < 0)
                {
                    currentSelect = TrophyNumber - 1;
                }
            }

        }

        /// <summary>
        /// Moving right from the last tile wraps back to 0.
        /// </summary>
        public override void PressRight(PlayerIndex indexPressed)
        {
            if (indexPressed == Arena.Players.ActivePlayer)
            {
                currentSelect++;
                Arena.SoundManager.PlaySound(SoundCue.MenuJump, false);
                if (currentSelect >= TrophyNumber)
                {
                    currentSelect = 0;
                }
            }
        }

        /// <summary>
        /// Moves down one row only if a tile exists below. For example, 3 goes to 8, but 7 stays
        /// put with no wrap and no sound.
        /// </summary>
        public override void PressDown(PlayerIndex indexPressed)
        {
            if (indexPressed == Arena.Players.ActivePlayer)
            {

                if (currentSelect + 5 < TrophyNumber)
                {
                    currentSelect += 5;
                    Arena.SoundManager.PlaySound(SoundCue.MenuJump, false);
                }

            }
        }

        /// <summary>
        /// Moves up one row only if the result stays at 0 or above. For example, 8 goes to 3, while
        /// 2 stays put with no sound.
        /// </summary>
        public override void PressUp(PlayerIndex indexPressed)
        {
            if (indexPressed == Arena.Players.ActivePlayer)
            {
                if (currentSelect - 5 >= 0)
                {
                    currentSelect -= 5;
                    Arena.SoundManager.PlaySound(SoundCue.MenuJump, false);
                }
            }
        }

        /// <summary>
        /// Returning GameState.Menu keeps this screen running. Leaving happens through
        /// Menu.MenuState in PressBack.
        /// </summary>
        public override GameState Update(float elapsed)
        {
            Input();

            return GameState.Menu;

        }

        /// <summary>
        /// Draws, between Gui.Begin and End and in this order, the background, the dust layer, the
        /// tiles and their titles, the selection overlay, the counter and the Back prompt. Later
        /// items draw over earlier ones.
        /// </summary>
        public override void Draw()
        {
            float layoutHeight = PositionHelper.ScreenHeight();
            float layoutWidth = PositionHelper.ScreenWidth();

            Arena.Renderer.Gui.Begin();
            DrawMenu.DrawSpriteFull(MenuDraw.MenuTextures.BackgroundMenu, Arena.Draw.FullWindow, new Vector4(1, 1, 1, 1.0f));
            DrawMenu.DrawSpriteFull(MenuDraw.MenuTextures.DustDevils, Arena.Draw.FullWindow, new Vector4(1, 1, 1, 1.0f));

            for (int i = 0; i < TrophyNumber; i++)
            {
                // The taken or untaken state comes only from player one's record, where a flag of
                // exactly 1 means taken.
                if (Arena.Players.PlayerInfo.Container[(int)PlayerIndex.One].acquiredTrophies[i] == 1)
                {
                    Arena.Draw.DrawSpriteFull(MenuDraw.MenuTextures.TrophyTaken,
                    symbols[i].Destination, new Vector4(Arena.Draw.CurrentColor, 1));
                }
                else
                {
                    Arena.Draw.DrawSpriteFull(MenuDraw.MenuTextures.TrophyUntaken,
                    symbols[i].Destination, new Vector4(Arena.Draw.CurrentColor, 1));
                }
                // symbolWidth works out to Destination.Width, 128, so the title is centred at x +
                // 64. For x = 80 that centre is 144, and the title sits 24 pixels above the tile's
                // top edge.
                float symbolEnds = symbols[i].Position.x + symbols[i].Destination.Width;
                float symbolWidth = symbolEnds - symbols[i].Position.x;
                float symbolCenter = symbols[i].Position.x + symbolWidth / 2.0f;
                Arena.Renderer.Gui.DrawString(DrawMenu.Font16, symbols[i].Name,
                                                                new Vector2((PositionHelper.CenterX(symbols[i].Name, DrawMenu.Font16, symbolCenter)),
                                                                symbols[i].Position.y - 24.0f), new Vector4(Arena.Draw.CurrentColor, 1));

            }

            DrawCurrentSelected();

            DrawCollectedTrophies(layoutWidth, layoutHeight);

            // The Back prompt is placed 250 pixels from the right edge and 80 from the bottom of
            // the screen size.
            DrawMenu.DrawMenuButton(MenuDraw.MenuButtons.B, new Vector2(layoutWidth - 250.0f, layoutHeight - 80.0f), "Back", new Vector4(Arena.Draw.CurrentColor, 1.0f), new Vector4(1.0f, 1.0f, 1.0f, 1.0f));

            Arena.Renderer.Gui.End();

        }

        /// <summary>
        /// Draws the "collected / 10" counter at a fixed spot 250 pixels from the right edge at y =
        /// 65. The loop repeats the same draw call once per help line of the selected trophy.
        /// </summary>
        private void DrawCollectedTrophies(float width, float height)
        {
            for (int i = 0; i < symbols[currentSelect].Help.Length; i++)
            {
                Arena.Renderer.Gui.DrawString(DrawMenu.Font20, Arena.TrophyChecker.NumberCollected + " / " + TrophyNumber.ToString(), new Vector2(width - 250.0f, 65), new Vector4(Arena.Draw.CurrentColor, 1));
            }

        }

        private void DrawCurrentSelected()
        {
            // layoutWidth is the horizontal centre of the viewport. textX is actually a y
            // coordinate, 90 pixels above the viewport bottom. With a height of 720, the help
            // lines start at 630 and step 26 pixels down, to 656.
            float layoutWidth = Arena.Renderer.Graphics.Device.Viewport.Width / 2;
            float textX = Arena.Renderer.Graphics.Device.Viewport.Height - 90;
            // The overlay uses the selected tile's own rectangle and is drawn after the tiles, so
            // it sits on top of the taken or untaken sprite.
            DrawMenu.DrawSpriteFull(MenuDraw.MenuTextures.TrophySelect, symbols[currentSelect].Destination, new Vector4(1, 1, 1, 1));
            for (int i = 0; i < symbols[currentSelect].Help.Length; i++)
            {
                Arena.Renderer.Gui.DrawString(DrawMenu.Font20, symbols[currentSelect].Help[i],
                                                            new Vector2((PositionHelper.CenterX(symbols[currentSelect].Help[i], DrawMenu.Font20, layoutWidth))
                                                                , textX + i * 26), new Vector4(Arena.Draw.CurrentColor, 1));
            }
        }
        #endregion
    }
}
