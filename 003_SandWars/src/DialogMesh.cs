using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace SandWars
{
    /// <summary>
    /// A structure representing a mesh to draw when text open dialog box
    /// </summary>
    public class DialogMesh
    {
        private IndexBuffer mIndexBuffer;
        private VertexBuffer mVertexBuffer;
        private VertexDeclaration mVertexDeclaration;
        private int mCountTriangles;
        private int mCountVertices;
        /// <summary>
        /// Stored as a byte, so the vertex size can be at most 255.
        /// </summary>
        private byte mVertexSize;
        /// <summary>
        /// Stays an empty rectangle until SetRectangle is called.
        /// </summary>
        private Rectangle mRect;

        /// <summary>
        /// The counts are taken as given and are not checked against the buffers, so callers must
        /// pass values that match their contents.
        /// </summary>
        public DialogMesh(VertexBuffer vertexBuffer, IndexBuffer indexBuffer, int triangles, int vertices,
                        VertexDeclaration declaration, byte vSize)
        {
            mIndexBuffer = indexBuffer;
            mVertexBuffer = vertexBuffer;
            mCountVertices = vertices;
            mCountTriangles = triangles;
            mVertexDeclaration = declaration;
            mVertexSize = vSize;
        }

        /// <summary>
        /// Set the Size of the Rectangle
        /// </summary>
        /// <param name="rect">A rectangle with a New Size</param>
        public void SetRectangle(Rectangle rect)
        {
            mRect = rect;
        }

        /// <summary>
        /// Get the IndexBuffer
        /// </summary>
        public IndexBuffer IndexBuffer
        {
            get { return mIndexBuffer; }
        }

        /// <summary>
        /// Get the VertexBuffer
        /// </summary>
        public VertexBuffer VertexBuffer
        {
            get { return mVertexBuffer; }
        }

        /// <summary>
        /// Get the VertexDeclaration
        /// </summary>
        public VertexDeclaration VertexDeclaration
        {
            get { return mVertexDeclaration; }
        }

        /// <summary>
        /// Gets the size of the triangle
        /// </summary>
        public int CountTriangles
        {
            get { return mCountTriangles; }
        }

        /// <summary>
        /// Gets the Size of the vertices
        /// </summary>
        public int CountVertices
        {
            get { return mCountVertices; }
        }

        /// <summary>
        /// Gets the Size of the buildingVertex
        /// </summary>
        public byte VertexSize
        {
            get { return mVertexSize; }
        }

        /// <summary>
        /// Gets the Size of the Rectangle
        /// </summary>
        public Rectangle Size
        {
            // Returns the whole rectangle, position included, not only its width and height.
            get { return mRect; }
        }

        /// <summary>
        /// Dispose resorces being used by this mesh
        /// </summary>
        public void Dispose()
        {
            // The buffers are released, but the fields still hold the disposed objects.
            Disposer.Dispose(mIndexBuffer);
            Disposer.Dispose(mVertexBuffer);
            Disposer.Dispose(mVertexDeclaration);
            // The counts are zeroed, so code that reads them after Dispose sees an empty mesh.
            mCountTriangles = 0;
            mCountVertices = 0;
        }
    }
}
