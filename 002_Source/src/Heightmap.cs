/*
 * Loads a grid of 16-bit samples scaled to 0..1 and answers height and surface-normal queries at
 * world positions. The Reader builds the map and a single-channel float texture. Initialize must
 * run before any query. It sets how world coordinates map to grid cells and turns each sample into
 * a height between the near and far clip values. A query shifts the world position by the offset,
 * scales it to grid units and blends the four surrounding cells.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using DalbeNo.Graphics;
using Vault;

namespace DalbeNo
{
    public class Heightmap
    {
        private Texture2D texture;
        private int textureWidth;
        private int textureHeight;
        private float[] heights;
        private float[] samples; // as read (0..1): a level loaded again initializes from these, not from its heights

        /// <summary>
        /// Added to a world position before scaling, so that positions inside the world start at
        /// grid coordinate 0.
        /// </summary>
        private Vector2 worldOffset;
        /// <summary>
        /// Grid cells per world unit on each axis.
        /// </summary>
        private Vector2 worldToTexture;

        public Texture2D Texture
        {
            get { return texture; }
        }

        public void Initialize(float worldWidth, float worldHeight,
            float nearClip, float farClip, float offsetX, float offsetY)
        {
            // Example: width 100, offsetX 10 and 256 columns give an offset of 40 and a scale of
            // 2.56, so world x -40 maps to column 0 and world x 60 to 256.
            worldOffset.x = worldWidth / 2.0f - offsetX;
            worldOffset.y = worldHeight / 2.0f - offsetY;
            worldToTexture = new Vector2(textureWidth / worldWidth, textureHeight / worldHeight);

            for (int y = 0; y < textureHeight; y++)
            {
                for (int x = 0; x < textureWidth; x++)
                {
                    var index = y * textureWidth + x;
                    // Sample 0 maps to farClip and sample 1 to nearClip. With near 1 and far 100,
                    // a sample of 0.25 gives 0.75 × 99 + 1 = 75.25.
                    heights[index] = (1.0f - samples[index]) * (farClip - nearClip) + nearClip;
                }
            }
        }

        public float this[float x, float y]
        {
            get { return this[new Vector2(x, y)]; }
        }

        /// <summary>
        /// Cells outside the checked range read as 0 instead of throwing.
        /// </summary>
        public float this[int x, int y]
        {
            get
            {
                if (y >= 0 && x >= 0 && y * textureWidth + x < heights.Length - 1)
                    return heights[y * textureWidth + x];
                return 0.0f;
            }
        }

        public float this[Vector2 position]
        {
            get
            {
                position += worldOffset;
                position.y *= worldToTexture.y;
                position.x *= worldToTexture.x;

                // Floor rather than truncation, so negative positions land in the cell below them,
                // which then reads as 0.
                int x0 = (int)Math.Floor(position.x);
                int y0 = (int)Math.Floor(position.y);

                // At the last column or row the neighbour is clamped to that same column or row,
                // so the edge blends with itself.
                int x1 = Math.Min(x0 + 1, textureWidth - 1);
                int y1 = Math.Min(y0 + 1, textureHeight - 1);

                var v0 = this[x0, y0];
                var v1 = this[x1, y0];
                var v2 = this[x0, y1];
                var v3 = this[x1, y1];

                // Bilinear blend. Example: fractions 0.25 across and 0.5 down lerp 0.25 along the
                // top pair and the bottom pair, then halfway between those two results.
                return Math.Lerp(Math.Lerp(v0, v1, position.x - x0), Math.Lerp(v2, v3, position.x - x0), position.y - y0);
            }
        }

        public Vector3 Normal(Vector2 position)
        {
            position += worldOffset;
            position.y *= worldToTexture.y;
            position.x *= worldToTexture.x;

            int x0 = (int)Math.Floor(position.x);
            int y0 = (int)Math.Floor(position.y);

            int x1 = Math.Min(x0 + 1, textureWidth - 1);
            int y1 = Math.Min(y0 + 1, textureHeight - 1);

            var v0 = this[x0, y0];
            var v1 = this[x1, y0];
            var v2 = this[x0, y1];
            var v3 = this[x1, y1];

            var p0 = new Vector3(position.x,                            position.y,                             v0);
            var p1 = new Vector3(position.x + 1.0f / worldToTexture.x,  position.y,                             v1);
            var p2 = new Vector3(position.x,                            position.y + 1.0f / worldToTexture.y,   v2);
            var p3 = new Vector3(position.x + 1.0f / worldToTexture.x,  position.y + 1.0f / worldToTexture.y,   v3);

            // Sums the cross products of the edges of the cell's two triangles, which averages
            // their normals before normalizing.
            var normal = (p2 - p0).Cross(p1 - p0) + (p0 - p1).Cross(p3 - p1);

            return normal.Normalize();
        }

        public Vault.Vector2 WorldToTexture
        {
            get { return worldToTexture; }
        }

        public class Reader : ContentTypeReader<Heightmap>
        {
            protected override Heightmap Read(ContentReader input, Heightmap existingInstance)
            {
                var width = input.ReadInt32();
                var height = input.ReadInt32();

                // A Renderer must be registered in the content manager's services, because the
                // texture needs its device.
                var renderer = (Renderer)input.ContentManager.ServiceProvider.GetService(typeof(Renderer));

                var texture = new Texture2D(renderer.Graphics.Device, width, height, false, SurfaceFormat.Single);
                var count = width * height;
                var sortedList = new SortedList<float, int>();
                var allHeights = new float[count];
                var allUints = new ushort[count];

                for (int y = 0; y < height; y++)
                {
                    for (int x = 0; x < width; x++)
                    {
                        // Samples arrive row by row as unsigned 16-bit values.
                        var value = input.ReadUInt16();
                       
                        if (sortedList.ContainsKey(value))
                          sortedList[value] = sortedList[value] + 1;
                        else
                          sortedList.Add(value, 1);
                       

                        allUints[y * width + x] = value;
                        // Both axes are reversed, so sample (x, y) lands at (width-1-x,
                        // height-1-y); dividing by 65535 maps the largest value to 1.
                        allHeights[(height - y - 1) * width + (width - x - 1)] = (float)(((float)value) / 65535.0f);
                    }
                }

                 // The texture gets the samples in read order, not reversed, each scaled to 0..1
                 // by float division.
                 texture.SetData(System.Array.ConvertAll(allUints, v => v / 65535f)); 

                // heights starts as zeros and is filled only when Initialize runs.
                return new Heightmap
                {
                    textureWidth = width,
                    textureHeight = height,
                    heights = new float[count],
                    samples = allHeights,
                    texture = texture
                };
            }
        }
    }
}
