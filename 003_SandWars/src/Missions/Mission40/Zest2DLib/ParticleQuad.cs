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
            VertexBuffer = new VertexBuffer(device, 4 * Vertex.Size, BufferUsage.WriteOnly);
            IndexBuffer = new IndexBuffer(device, sizeof(short) * 6, BufferUsage.WriteOnly, IndexElementSize.SixteenBits);

            VertexBufferIndices = new VertexBuffer(device, 6 * sizeof(float), BufferUsage.WriteOnly);

            Vertex[] Vertices = {	new Vertex(new Vector2(-0.5f, -0.5f)),
											new Vertex(new Vector2(-0.5f, 0.5f)),
											new Vertex(new Vector2(0.5f, 0.5f)),
											new Vertex(new Vector2(0.5f, -0.5f))
										};

            short[] Indices = { 0, 1, 3, 3, 1, 2 };
            float[] Index = { 0, 1, 3, 3, 1, 2 }; 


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
