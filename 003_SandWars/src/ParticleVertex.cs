using Microsoft.Xna.Framework.Graphics;
using Vault;

namespace SandWars
{
    /// <summary>
    /// Custom vertex format structure that describes exactly what
    /// information we want to store for each environment vertex.
    /// </summary>
    public struct EnvironmentVertex
    {
        /// <summary>
        /// Size of the vertex in bytes
        /// </summary>
        public const byte SizeInBytes = 32;

        #region Members
        /// <summary>Position of the vertex in world space</summary>
        public Vector3 Position;
        /// <summary>Normal of the vertex in world space</summary>
        public Vector3 Normal;
        /// <summary>The vertex texture coord</summary>
        public Vector2 TextureCoord;

        /// <summary>
        /// Null until InitVertexDeclaration runs; Declaration() returns it as is.
        /// </summary>
        private static VertexDeclaration declaration;
        #endregion

        #region Initialization
        /// <summary>
        /// Constructs a new vertex
        /// </summary>
        /// <param name="position">The position</param>
        /// <param name="textureCoord">The texture coordinates</param>
        /// <param name="normal">The normal</param>
        public EnvironmentVertex(Vector3 position, Vector2 textureCoord, Vector3 normal)
        {
            this.Position = position;
            this.TextureCoord = textureCoord;
            this.Normal = normal;
        }
        #endregion

        /// <summary>
        /// Returns the declaration for the vertex
        /// </summary>
        /// <returns>The declaration</returns>
        public static VertexDeclaration Declaration()
        {
            return declaration;
        }

        internal static void InitVertexDeclaration(GraphicsDevice device)
        {
            // Offsets follow the field order: Position 0–11, Normal 12–23, TextureCoord 24–31, so
            // 12 + 12 + 8 = 32 bytes, matching SizeInBytes. Reordering the fields means changing
            // these offsets.
            VertexElement[] elements = new VertexElement[] {
                new VertexElement(0, VertexElementFormat.Vector3, VertexElementUsage.Position, 0),
                new VertexElement(12, VertexElementFormat.Vector3, VertexElementUsage.Normal, 0),
                new VertexElement(24, VertexElementFormat.Vector2, VertexElementUsage.TextureCoordinate, 0),
            };

            // 32 is the vertex stride and must equal SizeInBytes.
            declaration = new VertexDeclaration(32, elements);
        }
    }
}
