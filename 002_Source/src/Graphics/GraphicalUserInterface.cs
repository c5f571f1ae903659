/*
 * Wraps a SpriteBatch, a font and a 1x1 white texture for 2D interface drawing with Vault vector
 * types. Begin saves the device's blend, depth-stencil, rasterizer and first sampler states and
 * starts a deferred batch; End flushes the batch and restores those states, so all drawing belongs
 * between the two calls. Layers are callbacks kept in two linked lists, which DrawForeground and
 * DrawBackground run in the order they were added. Vector4 colors are turned into XNA Colors
 * component by component.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

using Vault;

using Vector2 = Vault.Vector2;
using Vector4 = Vault.Vector4;

namespace DalbeNo.Graphics
{
    public class GraphicalUserInterface : IDisposable
    {
        // Layer event handler
        public delegate void LayerEventHandler();

        // Events
        public event LayerEventHandler Foreground
        {
            // Handlers go into a list instead of a delegate, so adding the same handler twice
            // stores it twice and remove drops only the first match.
            add    { foreground.AddLast(value); }
            remove { foreground.Remove(value);  }
        }

        public event LayerEventHandler Background
        {
            add    { background.AddLast(value); }
            remove { background.Remove(value);  }
        }
        
        public float MeasureString(string text)
        {
            // Only the width of the measured text is returned.
            return font.MeasureString(text).X;
        }

        public float LineSpacing()
        {
            return font.LineSpacing;
        }

        public void Begin()
        {
            // SpriteBatch changes these device states, so they are saved here for End to put back.
            savedBlend = device.BlendState; savedDepth = device.DepthStencilState; savedRaster = device.RasterizerState; savedSampler = device.SamplerStates[0]; // as XNA 3.1 SaveStateMode.SaveState
            // Blend is NonPremultiplied unless it is changed before Begin.
            spriteBatch.Begin(SpriteSortMode.Deferred, Blend);
        }

        public void End()
        {
            spriteBatch.End();
            device.BlendState = savedBlend; device.DepthStencilState = savedDepth; device.RasterizerState = savedRaster; device.SamplerStates[0] = savedSampler;
        }

        public void DrawString(string text, Vector2 position, Vector4 color)
        {
            spriteBatch.DrawString(font, text, new Microsoft.Xna.Framework.Vector2(position.x, position.y), GraphicalUserInterface.VectorToColor(color));
        }

        public void DrawString(SpriteFont spriteFont, string text, Vector2 position, Vector4 color)
        {
            spriteBatch.DrawString(spriteFont, text, new Microsoft.Xna.Framework.Vector2(position.x, position.y), GraphicalUserInterface.VectorToColor(color));
        }

        public void DrawPanel(Vector2 position, Vector2 size, Vector4 color)
        {
            // The white texture is stretched over the rectangle and tinted. Position and size are
            // truncated to ints, so 10.7 becomes 10.
            DrawImage(whiteTexture, new Microsoft.Xna.Framework.Rectangle((int)position.x, (int)position.y, (int)size.x, (int)size.y), null, color);
        }

        public void DrawImage(Texture2D texture, Rectangle destination, Rectangle? source, Vector4 color)
        {
            spriteBatch.Draw(texture, destination, source, VectorToColor(color));
        }

        public void DrawImage(Texture2D texture, Rectangle destination, Rectangle? source, Vector4 color, float angle, Vector2 origin)
        {
            // The angle is in radians, the origin is cast to an XNA vector, and layer depth is
            // fixed at 0.
            spriteBatch.Draw(texture, destination, source, VectorToColor(color), angle, (Microsoft.Xna.Framework.Vector2)origin, SpriteEffects.None, 0);
        }

        // Properties
        public float Width
        {
            get { return device.Viewport.Width; }
        }

        public float Height
        {
            get { return device.Viewport.Height; }
        }

        public SpriteBatch SpriteBatch
        {
            get { return spriteBatch; }
        }

        // Internal
        internal void DrawForeground()
        {
            // Adding or removing a layer from inside a layer callback changes the list while it is
            // being enumerated, which throws.
            foreach (var layer in foreground)
            {
                layer();
            }
        }

        internal void DrawBackground()
        {
            foreach (var layer in background)
            {
                layer();
            }
        }

        /// <summary>
        /// Removes every foreground and background layer.
        /// </summary>
        public void CleanLayers()
        {
            foreground.Clear();
            background.Clear();
        }

        private GraphicsDevice device;
        private SpriteBatch spriteBatch;
        private BlendState savedBlend; private DepthStencilState savedDepth; private RasterizerState savedRaster; private SamplerState savedSampler;
        internal BlendState Blend = BlendState.NonPremultiplied;
        private SpriteFont font;
        private Texture2D whiteTexture;

        private LinkedList<LayerEventHandler> foreground = new LinkedList<LayerEventHandler>();
        private LinkedList<LayerEventHandler> background = new LinkedList<LayerEventHandler>();

        internal GraphicalUserInterface(GraphicsDevice device, SpriteFont font)
        {
            this.font = font;
            this.device = device;
            this.spriteBatch = new SpriteBatch(device);
            this.whiteTexture = new Texture2D(device, 1, 1);
            // One white pixel lets DrawPanel draw solid, tinted rectangles.
            this.whiteTexture.SetData(new Color[] { Color.White });
        }

        // IDisposable
        public void Dispose()
        {
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only the batch and texture created here are disposed; the device and font are left to
        /// their owners.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                spriteBatch.Dispose();
                whiteTexture.Dispose();
            }
        }

        public static Color VectorToColor(Vector4 color)
        {
            // Components are read as 0 to 1 floats, so (1, 0, 0, 1) gives opaque red.
            return new Color(color.x, color.y, color.z, color.w);
        }
    }
}
