/*
 * Computes where one player's HUD parts go on screen. BuildPlayer1Gui lays them out from the left
 * edge, and BuildPlayer2Gui places most of them against the right. Both read the viewport width
 * and texture sizes from Arena.Draw and store the results in properties that only this class can
 * set. Until one of the build methods runs, every position is zero and only HealthSize has a
 * value.
 */
using Vault;
using DalbeNo.Graphics;

namespace SandWars
{
    public class PlayerGuiData
    {
        public PlayerGuiData()
        {
            HealthSize = new Vector2(23, 12);
        }

        public void BuildPlayer1Gui(Gui gui, Vector4 size)
        {
            Width = Arena.Renderer.Graphics.GraphicsDevice.Viewport.Width;

            Vector2 Bar = Arena.Draw.Size(MenuDraw.MenuTextures.LifePanelBlue) * 0.75f;
            Vector2 crystalSize = Arena.Draw.Size(MenuDraw.MenuTextures.Crystal);

            // size.w is used as the bottom reference, so the health bar sits 40 pixels above it,
            // with its height taken from the panel at three-quarter scale.
            HealthPosition = new Vector2(40f, size.w - Bar.y - 40);
            // Health text sits 32 pixels left of and 14 pixels above the bar's centre.
            HealthTextPosition = new Vector2(HealthPosition.x - 32 + Bar.x / 2.0f, HealthPosition.y - 14 + Bar.y / 2.0f);

            CrystalPosition = new Vector2(50 - crystalSize.x / 2.0f, size.w - 215);
            CrystalCountPosition = new Vector2(CrystalPosition.x + crystalSize.x / 2.0f + 25f, CrystalPosition.y + 5);

            Dead = new Vector2(185, 45);

            // Width / 4 is integer division before the float factor is applied: with a 1280
            // viewport, ScorePosition.x is 320 * 0.4 = 128.
            ScorePosition = new Vector2(Width / 4 * 0.4f, 51);
            ScorePanelPosition = new Vector2(Width / 4 * 0.45f, 20);

            LivesPosition = new Vector2(Width / 4 * 0.2f, 34);

            ScorePanel = MenuDraw.MenuTextures.ScorePanelPlayer1;
        }

        public void BuildPlayer2Gui(Gui gui, Vector4 size)
        {
            Width = Arena.Renderer.Graphics.GraphicsDevice.Viewport.Width;

            // halfWidth holds Width / 4 and is used only to place Dead.
            int halfWidth = Width / 4;

            Vector2 Bar = Arena.Draw.Size(MenuDraw.MenuTextures.LifePanelGreen) * 0.75f;
            Vector2 crystalSize = Arena.Draw.Size(MenuDraw.MenuTextures.Crystal);

            // The bar's right edge sits 40 pixels from the viewport's right side, mirroring player
            // 1's left margin.
            HealthPosition = new Vector2(Width - Bar.x - 40, size.w - Bar.y - 40);
            HealthTextPosition = new Vector2(HealthPosition.x - 32 + Bar.x / 2.0f, HealthPosition.y - 14 + Bar.y / 2.0f);

            CrystalPosition = new Vector2(Width - 60 - crystalSize.x / 2.0f, size.w - 215);
            // Unlike player 1, the count sits 5 pixels left of the crystal's position rather than
            // to its right.
            CrystalCountPosition = new Vector2(CrystalPosition.x - 5.0f, CrystalPosition.y + 5);

            Dead = new Vector2(Width - halfWidth - 115, 45);
            ScorePosition = new Vector2(Width / 4 * 2.5f, 51);
            ScorePanelPosition = new Vector2(Width / 4 * 2.5f, 20);
            ScorePanel = MenuDraw.MenuTextures.ScorePanelPlayer2;
            LivesPosition = new Vector2(Width / 4 * 3.5f, 34);
        }

        public Vector2 Dead
        {
            get;
            private set;
        }

        public Vector2 ScorePosition
        {
            get;
            private set;
        }

        public Vector2 ScorePanelPosition
        {
            get;
            private set;
        }

        public Vector2 CrystalPosition
        {
            get;
            private set;
        }

        public Vector2 CrystalCountPosition
        {
            get;
            private set;
        }

        public Vector2 HealthPosition
        {
            get;
            private set;
        }

        public Vector2 HealthTextPosition
        {
            get;
            private set;
        }

        public Vector2 HealthSize
        {
            get;
            private set;
        }

        public int Width
        {
            get;
            private set;
        }

        public Vector2 LivesPosition
        {
            get;
            private set;
        }

        public MenuDraw.MenuTextures ScorePanel
        {
            get;
            private set;
        }
    }
}
