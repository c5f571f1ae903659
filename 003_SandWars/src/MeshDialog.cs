/*
 * Builds a flat strip of quads for a dialog: BuildVertices lays out pairs of vertices in columns
 * between two corners given in pixels and converted to the -1 to 1 range, and BuildIndices joins
 * each pair of neighbouring columns with two triangles. BuildMesh allocates both buffers and wraps
 * them in a DialogMesh with the triangle count vertices - 2.
 */
using System;
using Vault;
using Vault.Scene;

using Microsoft.Xna.Framework.Graphics;

namespace SandWars
{
    public class MeshDialog
    {
        #region Public Static Methods

        public static DialogMesh BuildMesh(GraphicsDevice device, float x, float y,
            float width, float height, int vertices)
        {
            if (vertices > Int32.MaxValue && vertices < Int32.MinValue)
                vertices = Int32.MaxValue;

            // Create a vertex buffer.
            VertexBuffer vBuffer = new VertexBuffer(device, DialogDeclaration.GetDeclaration(), vertices,
                BufferUsage.WriteOnly);

            BuildVertices(ref vBuffer,x,y,width,height,vertices);

            // Create an index buffer.
            IndexBuffer iBuffer = new IndexBuffer(device, IndexElementSize.SixteenBits, (vertices - 2) * 6,
                BufferUsage.WriteOnly);
            BuildIndices(ref iBuffer,vertices);

            return new DialogMesh(vBuffer, iBuffer, (vertices - 2), vertices, DialogDeclaration.GetDeclaration(),DialogVertex.SizeInBytes) ;
        }

        private static void BuildVertices(ref VertexBuffer vBuffer, float x, 
            float y, float width, float height, int vertexCount)
        {
            if (vertexCount > Int32.MaxValue && vertexCount < Int32.MinValue)
                vertexCount = Int32.MaxValue;

            DialogVertex[] v = new DialogVertex[vertexCount];

            // Pixels map to the -1 to 1 range by p / size * 2 - 1, without flipping y: with a 1280
            // wide viewport, x = 320 gives -0.5.
            Vector2 start = new Vector2(x / Arena.Renderer.Graphics.Device.Viewport.Width * 2 - 1,
                y / Arena.Renderer.Graphics.Device.Viewport.Height * 2 - 1);
            // width and height go through the same mapping as x and y, so they act as the pixel
            // coordinates of the far corner, not as sizes.
            Vector2 finish = new Vector2(width / Arena.Renderer.Graphics.Device.Viewport.Width * 2 - 1,
                height / Arena.Renderer.Graphics.Device.Viewport.Height * 2 - 1);

            float xStart = 0;
            // Integer division gives the number of column gaps: 6 vertices make 3 columns and (6 -
            // 2) / 2 = 2 gaps, so the last column lands on finish.x.
            float xAdvance = (finish.x - start.x)  / ((vertexCount-2) / 2);

            int m = 0;
            for (int i = 0; i < vertexCount; i+=2)
            {
                // Each column adds a vertex on start.y and one on finish.y at the same x, so even
                // indices lie on start.y and odd ones on finish.y.
                v[m++] = new DialogVertex(new Vector2(start.x + xStart, start.y),new Vector2(-1,-1));
                v[m++] = new DialogVertex(new Vector2(start.x + xStart, finish.y),new Vector2(-1,-1));

                xStart += xAdvance;


            }


            vBuffer.SetData<DialogVertex>(v);
        }

        private static void BuildIndices(ref IndexBuffer iBuffer, int vCount)
        {
            if (vCount > Int32.MaxValue && vCount < Int32.MinValue)
                vCount = Int32.MaxValue;

            int iCount = vCount - 2;
            ushort[] indices = new ushort[iCount * 3];

            ushort num = 2;
            int m = 0;
            // Each pass emits one quad as two triangles from columns i and i + 1. With 6 vertices
            // iCount is 4 and the loop runs twice: 0,1,2 and 2,3,1, then 2,3,4 and 4,5,3.
            for (ushort i = 0; i < iCount / 2; ++i)
            {
                indices[m++] = (ushort)(i * num);
                indices[m++] = (ushort)(i * num + 1);
                indices[m++] = (ushort)(i * num + 2);

                indices[m++] = (ushort)(i * num + 2);
                indices[m++] = (ushort)(i * num + 3);
                indices[m++] = (ushort)(i * num + 1);
            }

            iBuffer.SetData<ushort>(indices);
        }
        #endregion


    }
}
