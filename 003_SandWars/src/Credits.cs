/*
 * Menu page that draws the credits screen and returns to the title screen when the active player
 * presses Back or Enter, playing the MenuChoose sound; presses from any other player are ignored.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;

namespace SandWars
{
    class Credits : MenuPiece
    {
        public Credits(MenuDraw draw, Viewport view) : base(draw)
        {
        }

        public override GameState Update(float elapsed)
        {
            // Returns whatever GameState the inherited Input call yields.
            return Input();
        }

        public override void PressBack(PlayerIndex playerIndex)
        {
            if (playerIndex == Arena.Players.ActivePlayer)
            {
                Arena.SoundManager.PlaySound(SoundCue.MenuChoose, false);
                Menu.MenuState = MenuState.TitleScreen;
            }
        }

        public override GameState PressEnter(PlayerIndex indexPressed)
        {
            if (indexPressed == Arena.Players.ActivePlayer)
            {
                Arena.SoundManager.PlaySound(SoundCue.MenuChoose, false);
                Menu.MenuState = MenuState.TitleScreen;
            }
            // Always stays in the Menu game state; only the menu page changes.
            return GameState.Menu;
        }

        public override void Draw()
        {
            int w, h;
            Microsoft.Xna.Framework.Graphics.Viewport view = Arena.Renderer.Gui.SpriteBatch.GraphicsDevice.Viewport;

            // The Proceed button is placed at half the viewport width, 100 pixels above its bottom
            // edge.
            w = view.Width / 2;
            h = Arena.Renderer.Gui.SpriteBatch.GraphicsDevice.Viewport.Height - 100;

            Arena.Renderer.Gui.Begin();
            DrawMenu.DrawSpriteFull(MenuDraw.MenuTextures.BackgroundMenu, Arena.Draw.FullWindow, new Vault.Vector4(1.0f, 1.0f, 1.0f, 1.0f));
            DrawMenu.DrawSprite(MenuDraw.MenuTextures.DustDevils, new Vault.Vector2(50.0f, 25.0f));
            DrawMenu.DrawMenuButton(MenuDraw.MenuButtons.A, new Vault.Vector2((float)w, (float)h), "Proceed", new Vault.Vector4(Arena.Draw.CurrentColor, 1.0f), new Vault.Vector4(Arena.Draw.CurrentColor, 1.0f));
            Arena.Renderer.Gui.End();
        }
    }
}
