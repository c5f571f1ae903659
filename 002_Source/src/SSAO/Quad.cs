using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace SSAO
{
    /// <summary>
    /// Draws a single quad that fills the screen.
    /// </summary>
    public class Quad
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Quad"/> class.
        /// </summary>
        /// <param name="device">The device to create the quad on.</param>
        public Quad(GraphicsDevice device)
        {
            // The declaration is static, so it is built by the first Quad and then shared by every
            // instance.
            if (Quad.declaration == null)
            {
                // Stride 8 is one Vector2 of two floats.
                Quad.declaration = new VertexDeclaration(8, new VertexElement[]
				{
					new VertexElement(0, VertexElementFormat.Vector2, VertexElementUsage.Position, 0),
				});
            }
        }

        /// <summary>
        /// Draws the quad to the screen.
        /// </summary>
        /// <param name="device">The device to draw to.</param>
        public void Draw(GraphicsDevice device)
        {
            // Four vertices in a triangle strip make 2 triangles that cover clip space from -1 to
            // 1 on both axes, which is the whole target.
            device.DrawUserPrimitives(PrimitiveType.TriangleStrip, Quad.vertices, 0, 2, Quad.declaration);
        }

        /// <summary>
        /// The strip order is bottom-left, bottom-right, top-left, top-right. Reordering it would
        /// break the two triangles.
        /// </summary>
        private static Vector2[] vertices = new Vector2[]
		{
			new Vector2(-1.0f, -1.0f),
			new Vector2( 1.0f, -1.0f),
			new Vector2(-1.0f,  1.0f),
			new Vector2( 1.0f,  1.0f),
		};
        private static VertexDeclaration declaration;
    }
}
