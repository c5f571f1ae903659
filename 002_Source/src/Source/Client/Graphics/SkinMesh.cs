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

        public SkinMesh(Mesh<V> mesh, VertexBuffer weights) : base(mesh.geometry, mesh.material, mesh.startIndex, mesh.indexCount, mesh.minVertex, mesh.vertexCount)
        {
            device = mesh.geometry.device;
            weightsSize = 32;
            weightsBuffer = weights;
            V vertex = new V();

            // Weights
            List<XVertexElement> vertexElements = new List<XVertexElement>(vertex.Elements());
            vertexElements.Add(new XVertexElement(1, 0, VertexElementFormat.Vector4, VertexElementMethod.Default, VertexElementUsage.TextureCoordinate, 1));
            vertexElements.Add(new XVertexElement(1, 16, VertexElementFormat.Vector4, VertexElementMethod.Default, VertexElementUsage.TextureCoordinate, 2));
            vertexDeclaration = new VertexDeclaration(device, vertexElements.ToArray());
        }

        // Mesh
        public override void Draw()
        {
            device.VertexDeclaration = vertexDeclaration;
            device.Vertices[0].SetSource(geometry.vertexBuffer, 0, geometry.vertexSize);
            device.Vertices[1].SetSource(weightsBuffer, 0, weightsSize);
            device.Indices = geometry.indexBuffer;
            device.DrawIndexedPrimitives(PrimitiveType.TriangleList, 0, minVertex, vertexCount, startIndex, (indexCount / 3));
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
