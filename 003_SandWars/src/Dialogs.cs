/*
 * Shows the failed-mission panel and maps its two choices to return states: A gives ToGame,
 * labelled Restart, and B gives Quit. Update returns Idle while neither is pressed, and Draw lays
 * the panel out from the current screen size.
 */
using System;
using Vault;
using static SandWars.MenuDraw;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework;

namespace SandWars
{
    public class FailedDialog : Dialog
    {
        int currentLevel;


        /// <summary>
        /// ctor.
        /// </summary>
        /// <param name="tag"></param>
        public FailedDialog(string tag)
        {
            // Alpha 0.5 tints the panel sprite drawn in Draw.
            Color = new Vault.Vector4(1f, 1f, 1f, .5f);
        }
        /// <summary>
        /// Update the input, if of course there is any.
        /// </summary>
        /// <returns></returns>
        public override Dialog.ReturnStates Update()
        {
            // The keyboard is checked before any gamepad, and B before A, so pressing both returns
            // Quit.
            if (Arena.Input.Pressed(Keys.B)) { return Dialog.ReturnStates.Quit; }
            if (Arena.Input.Pressed(Keys.A)) { return Dialog.ReturnStates.ToGame; }

            // Each player's pad is polled in player order and the first match wins, with B again
            // ahead of A.
            for (int i = 0; i < Arena.Players.PlayerCount; i++)
            {
                if (Arena.Input.Pressed((int)Arena.Players.PlayerInfo.Container[i].Index, Buttons.B))
                { return Dialog.ReturnStates.Quit; }

                if (Arena.Input.Pressed((int)Arena.Players.PlayerInfo.Container[i].Index, Buttons.A))
                { return Dialog.ReturnStates.ToGame; }
            }

            // Idle when no key or button was pressed on this call.
            return Dialog.ReturnStates.Idle;
        }
        /// <summary>
        /// Current level.
        /// </summary>
        /// <param name="current"></param>
        public void SetCurrentLevel(int current)
        {
            currentLevel = current;
        }
        /// <summary>
        /// Draw the menu stuff if anthing.
        /// </summary>
        public override void Draw()
        {
            // Recomputed on every draw. The panel starts at the horizontal centre, is 300 pixels
            // wide and spans the full height, e.g. x 640..940 on a 1280-wide screen.
            Destination = new Rectangle((int)PositionHelper.HalfScreenWidth(), 0,
                300, (int)PositionHelper.ScreenHeight());

            Arena.Renderer.Gui.Begin();
            Arena.Draw.DrawSprite(MenuTextures.PauseMenu, Destination, 
                null, Color);

            // Contents sit 20 in from the panel edge: failure text 100 above the centre, Restart
            // at the centre and Quit 60 below it.
            Arena.Renderer.Gui.DrawString(Arena.Draw.Font16,
                Arena.AssetManager.ObjectiveManager.FailedWithWhat(),
                new Vault.Vector2(PositionHelper.HalfScreenWidth() + 20,
                PositionHelper.HalfScreenHeight() - 100),
                new Vault.Vector4(Arena.Draw.CurrentColor, 1));
            
            Arena.Draw.DrawMenuButton(MenuButtons.A,
                new Vault.Vector2(PositionHelper.HalfScreenWidth() + 20,
                PositionHelper.HalfScreenHeight()), "Restart",
                new Vault.Vector4(
                Arena.Draw.CurrentColor, 1), new Vault.Vector4(1, 1, 1, 1));

            Arena.Draw.DrawMenuButton(MenuButtons.B,
                new Vault.Vector2(PositionHelper.HalfScreenWidth() + 20,
                PositionHelper.HalfScreenHeight() + 60), "Quit",
                new Vault.Vector4(
                Arena.Draw.CurrentColor, 1), new Vault.Vector4(1, 1, 1, 1));
            Arena.Renderer.Gui.End();
        }
    }
}
