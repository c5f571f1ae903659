/*
 * Defines the vertex used for dialog meshes, a 2D position and a texture coordinate, and the
 * matching vertex declaration, which is built once from the Arena graphics device and kept in a
 * static field. The struct layout, SizeInBytes and the declaration's stride and offsets must
 * agree: two Vector2 values of two floats each give 16 bytes, with the texture coordinate starting
 * at byte 8.
 */
using Vault;

using Microsoft.Xna.Framework.Graphics;

namespace SandWars
{
    public struct DialogVertex
    {
        /// <summary>
        /// Stride of one vertex: 4 floats of 4 bytes each.
        /// </summary>
        public const byte SizeInBytes = 4 * 4;

        #region Fields

        private Vector2 mPosition;
        private Vector2 mTextureCoord;

        #endregion
        #region Construction
        
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="position"></param>
        /// <param name="textureCoord"></param>
        public DialogVertex(Vector2 position, Vector2 textureCoord)
        {
            this.mPosition = position;
            this.mTextureCoord = textureCoord;
        }

        #endregion
        #region Properties

        /// <summary>
        /// Get the position.
        /// </summary>
        public Vector2 Position
        {
            get { return this.mPosition; }
        }

        public Vector2 TextureCoord
        {
            get { return this.mTextureCoord; }
        }

        #endregion
    }
    public class DialogDeclaration
    {
        #region Fields 
        /// <summary>
        /// Shared by all dialog meshes; null until InitVertexDeclaration runs, and replaced on each
        /// later call.
        /// </summary>
        private static VertexDeclaration declaration;
        #endregion
        #region Public Methods

        public static void InitVertexDeclaration(GraphicsDevice device)
        {
            // Define the declaration elements.
            VertexElement[] vertexElements = new VertexElement[] 
            {   
                // Vertex Position (Normalized)
                new VertexElement(0, VertexElementFormat.Vector2, VertexElementUsage.Position, 0),

                // Vertex TexureCoord (Normalized)
                new VertexElement(2 * sizeof(float), VertexElementFormat.Vector2, VertexElementUsage.TextureCoordinate, 0)
            };
            // Create the declaration.
            declaration = new VertexDeclaration(4 * sizeof(float), vertexElements);
        }

        /// <summary>
        /// Returns the declaration.
        /// </summary>
        /// <returns></returns>
        public static VertexDeclaration GetDeclaration()
        {
            // Built lazily on first request, so Arena.Renderer must exist by then.
            if (declaration == null)
                InitVertexDeclaration(Arena.Renderer.Graphics.GraphicsDevice);
            return declaration;
        }
        
        #endregion
    }
}
