/*
 * Pause overlay: Update polls for resume or quit and reports the choice as a ReturnStates value,
 * and Draw paints a half-transparent panel with the Quit (Y) and Resume (B) buttons. Each choice
 * starts a fade before returning, and the keyboard is checked before the gamepads, so the keyboard
 * wins when both are pressed in the same frame.
 */
using System;
using Vault;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Vault.Input;
using Microsoft.Xna.Framework.Input;
using Vector2 = Vault.Vector2;
using Vector4 = Vault.Vector4;


namespace SandWars
{
    public class PauseDialog : Dialog
    {
        public PauseDialog(string tag)
        {
            // White at half alpha, used as the panel tint in Draw.
            Color = new Vector4(1, 1, 1, .5f);
        }

        public override ReturnStates Update()
        {
            if (Arena.Input.Pressed(Keys.B))
            {
                Arena.FadeAttributes.Fade(false);
                
                return ReturnStates.ToGame;
            }

            if(Arena.Input.Pressed(Keys.Y))
            {
                // Y quits: the fade is started toward the War state and Quit is returned.
                Arena.FadeAttributes.Fade(true, WarState.War);
                return ReturnStates.Quit;
            }

            for (int i = 0; i < Arena.Players.PlayerCount; ++i)
            {
                Arena.Players.Player(i).Gui.livesAlpha = 1;
                // Each player's pad is looked up through its stored controller index, not the loop
                // counter, and the first player found pressing Y or B decides the result.
                if (Arena.Input.Pressed((int)Arena.Players.PlayerInfo.Container[i].Index, Buttons.Y))
                {
                    Arena.FadeAttributes.Fade(true, WarState.War);
                    return ReturnStates.Quit;
                }
                if (Arena.Input.Pressed((int)Arena.Players.PlayerInfo.Container[i].Index, Buttons.B))
                {
                    Arena.FadeAttributes.Fade(false);
                    return ReturnStates.ToGame;
                }
            }

            return ReturnStates.Idle;
        }

        public override void Draw()
        {
            // The panel starts at the screen's horizontal center, is 300 pixels wide and spans the
            // full height.
            Destination = new Rectangle((int)PositionHelper.HalfScreenWidth(), 0, 300, (int)PositionHelper.ScreenHeight());

            Arena.Renderer.Gui.Begin();
            
            for (int i = 0; i < Arena.Players.PlayerCount; ++i)
            {
                // Lives and crystal readouts are forced fully opaque while the pause panel is
                // drawn.
                Arena.Players.Player(i).Gui.livesAlpha = 1;
                Arena.Players.Player(i).Gui.crystalAlpha = 1;
            }

            Arena.Draw.DrawSprite(MenuDraw.MenuTextures.PauseMenu, Destination, null, Color);
            Arena.Draw.DrawMenuButton(MenuDraw.MenuButtons.Y, new Vector2(PositionHelper.HalfScreenWidth() + 20, PositionHelper.HalfScreenHeight()), 
                "Quit", new Vector4(Arena.Draw.CurrentColor, 1.0f), new Vector4(1f, 1f, 1f, 1f));

            Arena.Draw.DrawMenuButton(MenuDraw.MenuButtons.B, new Vector2(PositionHelper.HalfScreenWidth() + 20, PositionHelper.HalfScreenHeight() + 60),
                "Resume", new Vector4(Arena.Draw.CurrentColor, 1.0f), new Vector4(1f, 1f, 1f, 1f));

            Arena.Renderer.Gui.End();
        }
    }
}
