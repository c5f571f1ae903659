/*
 * Creates write-only GPU buffers for one unit quad centred on the origin, with corners at plus or
 * minus 0.5. The quad is two triangles drawn from six 16-bit indices. A separate vertex buffer
 * holds one float id per corner, 0 to 3. All buffers are filled once in the constructor, and
 * PrimitiveType reports TriangleList to match the index layout.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace SandWars
{
    public class ParticleQuad
    {
        public VertexBuffer VertexBufferIndices;
        public IndexBuffer IndexBuffer;
        public VertexBuffer VertexBuffer;

        public struct Vertex
        {
            /// <summary>
            /// The size is 8 bytes because Position is one Vector2 of two floats; it must stay
            /// equal to the layout in Elements.
            /// </summary>
            public const int Size = 8;
            public Vector2 Position;

            public Vertex(Vector2 position)
            {
                Position = position;
            }

            public static readonly VertexElement[] Elements = new VertexElement[]
            {
                new VertexElement((short)0, VertexElementFormat.Vector2, Microsoft.Xna.Framework.Graphics.VertexElementUsage.Position, 0)
            };
        }

        public ParticleQuad(Microsoft.Xna.Framework.Graphics.GraphicsDevice device)
        {
            VertexBuffer = new VertexBuffer(device, new VertexDeclaration(Vertex.Size, Vertex.Elements), 4, BufferUsage.WriteOnly);
            IndexBuffer = new IndexBuffer(device, IndexElementSize.SixteenBits, 6, BufferUsage.WriteOnly);

            VertexBufferIndices = new VertexBuffer(device, new VertexDeclaration(sizeof(float), new VertexElement(0, VertexElementFormat.Single, VertexElementUsage.Position, 1)), 4, BufferUsage.WriteOnly); // corner ids, drawn through IndexBuffer per instance

            Vertex[] Vertices = {	new Vertex(new Vector2(-0.5f, -0.5f)),
											new Vertex(new Vector2(-0.5f, 0.5f)),
											new Vertex(new Vector2(0.5f, 0.5f)),
											new Vertex(new Vector2(0.5f, -0.5f))
										};

            // The triangles 0,1,3 and 3,1,2 split the quad along the diagonal between corners 1
            // and 3.
            short[] Indices = { 0, 1, 3, 3, 1, 2 };
            // The ids follow the same corner order as Vertices and use usage index 1, so they sit
            // apart from the position element at index 0.
            float[] Index = { 0, 1, 2, 3 }; 


            VertexBufferIndices.SetData(Index);
            VertexBuffer.SetData(Vertices);
            IndexBuffer.SetData(Indices);
        }

        public PrimitiveType PrimitiveType
        {
            get
            {
                return Microsoft.Xna.Framework.Graphics.PrimitiveType.TriangleList;
            }
        }
    }
}
