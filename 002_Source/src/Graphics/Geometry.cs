/*
 * Uploads one vertex array and one 16-bit index array to GPU buffers and draws them as triangle
 * lists. The constructor takes the stride and element layout from the first vertex, computes a
 * bounding box over all positions and fills write-only buffers. Dispose releases both buffers and
 * the declaration.
 */
using System;
using Microsoft.Xna.Framework.Graphics;
using Vault;
using Math = Vault.Math;

namespace DalbeNo.Graphics
{
    public class Geometry<Vertex> : IDisposable where Vertex : struct, Graphics.Vertex
    {
        public int vertexSize;
        public int vertexCount;
        public int indexCount;

        public GraphicsDevice device;
        public VertexBuffer vertexBuffer;
        public IndexBuffer indexBuffer;
        public VertexDeclaration vertexDeclaration;

        private AxisAlignedBox boundingBox;

        public AxisAlignedBox BoundingBox { get { return boundingBox; } }

        /// <summary>
        /// Needs at least one vertex, because the stride and layout come from vertices[0]. The
        /// ushort indices can address at most 65536 vertices.
        /// </summary>
        public Geometry(GraphicsDevice device, Vertex[] vertices, ushort[] indices)
        {
            this.device = device;
            
            indexCount = indices.Length;
            vertexCount = vertices.Length;
            vertexSize = vertices[0].Size();
            
            boundingBox = CalculateBoundingBox(vertices);

            vertexBuffer = new VertexBuffer(device, new VertexDeclaration(vertexSize, vertices[0].Elements()), vertexCount, BufferUsage.WriteOnly);
            vertexBuffer.SetData(vertices);

            indexBuffer = new IndexBuffer(device, IndexElementSize.SixteenBits, indexCount, BufferUsage.WriteOnly);
            indexBuffer.SetData(indices);

            vertexDeclaration = vertexBuffer.VertexDeclaration;
        }

        public void Draw()
        {
            Draw(0, indexCount, 0, vertexCount);
        }

        /// <summary>
        /// Binds both buffers on every call. The triangle count is indexCount / 3, so 36 indices
        /// draw 12 triangles.
        /// </summary>
        public void Draw(int startIndex, int indexCount, int minVertex, int vertexCount)
        {
            device.SetVertexBuffer(vertexBuffer);
            device.Indices = indexBuffer;

            device.DrawIndexedPrimitives(PrimitiveType.TriangleList, 0, startIndex, indexCount / 3);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                vertexBuffer.Dispose();
                indexBuffer.Dispose();
                vertexDeclaration.Dispose();
            }
        }

        /// <summary>
        /// min starts at float.MaxValue and max at float.MinValue, so the first vertex sets both;
        /// with no vertices they stay at those extremes.
        /// </summary>
        static AxisAlignedBox CalculateBoundingBox(Vertex[] vertices)
        {
            var min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
            var max = new Vector3(float.MinValue, float.MinValue, float.MinValue);

            foreach (var vertex in vertices)
            {
                min.x = Math.Min(min.x, vertex.Position().x);
                max.x = Math.Max(max.x, vertex.Position().x);

                min.y = Math.Min(min.y, vertex.Position().y);
                max.y = Math.Max(max.y, vertex.Position().y);

                min.z = Math.Min(min.z, vertex.Position().z);
                max.z = Math.Max(max.z, vertex.Position().z);
            }

            return AxisAlignedBox.MinMax(min, max);
        }
    }
}
