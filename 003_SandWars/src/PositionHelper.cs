/*
 * Screen-space helpers that read the current graphics viewport and centre text horizontally for
 * the menu pages.
 */
using Microsoft.Xna.Framework.Graphics;
using Vault;

namespace SandWars
{
    public static class PositionHelper
    {
        /// <summary>
        /// Shifts x left by half the measured text width so the string is centred on x; text 200
        /// pixels wide centred on 640 starts at 540.
        /// </summary>
        public static float CenterX(string text, SpriteFont font, float x)
        {
            float returnX = x;
            Microsoft.Xna.Framework.Vector2 size = font.MeasureString(text);
            returnX -= size.X / 2f;
            return returnX;
        }

        public static float ScreenWidth()
        {
            return Arena.Renderer.Graphics.Device.Viewport.Width;
        }

        public static float HalfScreenWidth()
        {
            // Integer division happens before the float conversion, so an odd width such as 1281
            // gives 640.
            return Arena.Renderer.Graphics.Device.Viewport.Width / 2;
        }

        public static float ScreenHeight()
        {
            return Arena.Renderer.Graphics.Device.Viewport.Height;
        }

        public static float HalfScreenHeight()
        {
            return Arena.Renderer.Graphics.Device.Viewport.Height / 2;
        }

        public static Vector2 ScreenBounds()
        {
            return new Vector2(Arena.Renderer.Graphics.Device.Viewport.Width, Arena.Renderer.Graphics.Device.Viewport.Height);
        }
    }
}
