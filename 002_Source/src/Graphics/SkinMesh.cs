/*
 * Mesh that draws with a second vertex stream of skin weights bound next to the geometry's vertex
 * buffer. It reuses the source mesh's geometry, material and index range. Draw binds both streams
 * and the index buffer, then draws the range as a triangle list. Dispose frees the weights buffer
 * and the declaration taken from it, but not the shared geometry.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Vault;
using Vault.Render;
using Vault.Scene;

using XVertex = Microsoft.Xna.Framework.Graphics.VertexElement;
using XTexture = Microsoft.Xna.Framework.Graphics.Texture;
using XVertexElement = Microsoft.Xna.Framework.Graphics.VertexElement;

namespace DalbeNo.Graphics
{
    public class SkinMesh<V> : Mesh<V>, IDisposable where V : struct, Vertex
    {
        // Additional vertex stream
        private int weightsSize;
        private GraphicsDevice device;
        private VertexBuffer weightsBuffer;
        private VertexDeclaration vertexDeclaration;

        /// <summary>
        /// The geometry and index range come from the given mesh, so both meshes draw from the same
        /// buffers.
        /// </summary>
        public SkinMesh(Mesh<V> mesh, VertexBuffer weights) : base(mesh.geometry, mesh.material, mesh.startIndex, mesh.indexCount, mesh.minVertex, mesh.vertexCount)
        {
            device = mesh.geometry.device;
            weightsSize = 32;
            weightsBuffer = weights;

            // Weights (their own stream: declaration made with the buffer in Model.AddSkin)
            vertexDeclaration = weights.VertexDeclaration;
        }

        // Mesh
        public override void Draw()
        {
            // The weights buffer is bound as stream 1, so the shader must read skin data from that
            // stream.
            device.SetVertexBuffers(new VertexBufferBinding(geometry.vertexBuffer), new VertexBufferBinding(weightsBuffer));
            device.Indices = geometry.indexBuffer;
            // The triangle count is indexCount / 3 with base vertex 0. For example, 36 indices
            // give 12 triangles, and any remainder is dropped.
            device.DrawIndexedPrimitives(PrimitiveType.TriangleList, 0, startIndex, (indexCount / 3));
        }

        // IDisposable
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                weightsBuffer.Dispose();
                vertexDeclaration.Dispose();
            }
        }
    }
}
