/*
 * Draws a texture through the "Copy" effect on a quad, scaled by a factor, and runs every pass of
 * the current technique.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace SSAO
{
    /* Apply a simple copy filter */
    public class Copy
    {
        private GraphicsDevice device;
        private Quad quad;
        private Effect effect;
        public Copy(GraphicsDevice device, ContentManager content)
        {
            this.device = device;
            this.effect = content.Load<Effect>("Copy");
            this.quad = new Quad(device);
        }

        public void Render(Texture2D image, int width, int height)
        {
            // A factor of 1 leaves the image unscaled.
            Render(image, width, height, 1.0f);
        }

        public void Render(Texture2D image, int width, int height, float factor)
        {
            // The offset is (-1/width, 1/height), so 800x600 gives about (-0.00125, 0.00167). A
            // width or height of 0 yields infinity.
            Vector2 targetOffset = new Vector2(-1.0f / (float)width, 1.0f / (float)height);
            
            effect.Parameters["Image"].SetValue(image);
            effect.Parameters["TargetOffset"].SetValue(targetOffset);
            effect.Parameters["Factor"].SetValue(factor);
            // The quad is drawn once for each pass, after that pass is applied.
            for (int k = 0; k < effect.CurrentTechnique.Passes.Count; ++k)
            {
                effect.CurrentTechnique.Passes[k].Apply();
                quad.Draw(device);
            }
        }
    }
}
