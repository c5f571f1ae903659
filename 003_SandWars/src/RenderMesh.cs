/*
 * Groups the vertex buffer, index buffer, vertex declaration and counts that describe one drawable
 * mesh, plus an optional rectangle. Dispose releases the three graphics objects through Disposer
 * and zeroes the counts.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace SandWars
{
    public class RenderMesh
    {
        private Microsoft.Xna.Framework.Graphics.IndexBuffer mIndexBuffer;
        private Microsoft.Xna.Framework.Graphics.VertexBuffer mVertexBuffer;
        private Microsoft.Xna.Framework.Graphics.VertexDeclaration mVertexDeclaration;
        private int mCountTriangles;
        private int mCountVertices;
        /// <summary>
        /// Per-vertex size supplied by the caller as a byte, so it must fit in 0 to 255.
        /// </summary>
        private byte mVertexSize;
        /// <summary>
        /// Stays an empty rectangle until SetRectangle is called; Size returns it.
        /// </summary>
        private Rectangle mRect = new Rectangle();

        public RenderMesh(VertexBuffer vertexBuffer, IndexBuffer indexBuffer, 
            int triangles, int vertices, VertexDeclaration declaration, byte vSize)
        {
            mIndexBuffer = indexBuffer;
            mVertexBuffer = vertexBuffer;
            mCountVertices = vertices;
            mCountTriangles = triangles;
            mVertexDeclaration = declaration;
            mVertexSize = vSize;
        }

        public void SetRectangle(Rectangle rect)
        {
            mRect = rect;
        }

        public IndexBuffer IndexBuffer
        {
            get { return mIndexBuffer; }
        }

        public VertexBuffer VertexBuffer
        {
            get { return mVertexBuffer; }
        }

        public VertexDeclaration VertexDeclaration
        {
            get { return mVertexDeclaration; }
        }

        public int CountTriangles
        {
            get { return mCountTriangles; }
        }

        public int CountVertices
        {
            get { return mCountVertices; }
        }

        public byte VertexSize
        {
            get { return mVertexSize; }
        }

        public Rectangle Size
        {
            get { return mRect; }
        }

        /// <summary>
        /// After Dispose the counts read zero, but the buffer properties still return the same
        /// references, so the mesh must not be drawn again.
        /// </summary>
        public void Dispose()
        {
            Disposer.Dispose(mIndexBuffer);
            Disposer.Dispose(mVertexBuffer);
            Disposer.Dispose(mVertexDeclaration);

            this.mCountTriangles = 0;
            this.mCountVertices = 0;
        }
    }
}
