/*
 * Builds one textured rectangle in GPU buffers and draws it with the "Intro" technique of the
 * skybox effect through a fixed camera at the origin looking along +z. The constructor loads the
 * effect, builds the view and projection, and fills a four-vertex buffer and a six-index buffer
 * once. SetTexture supplies the image that Draw binds, so it should be called before the first
 * Draw; the texture field starts null. Draw then sets the effect parameters and issues two
 * triangles per pass. GetMaterial and GetParameters hand the Vault renderer a material looked up
 * by name and an empty parameter set.
 */
using DalbeNo.Graphics;
using System.IO;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

using Vault;
namespace SandWars
{
    class Quad : Vault.Render.Mesh
    {
        private Microsoft.Xna.Framework.Graphics.Effect effect;

        Microsoft.Xna.Framework.Graphics.GraphicsDevice graphicsDevice;



        Microsoft.Xna.Framework.Graphics.VertexBuffer vertexBuffer;
        Microsoft.Xna.Framework.Graphics.IndexBuffer indexBuffer;
        Microsoft.Xna.Framework.Graphics.VertexDeclaration vertexDeclaration;



        Vault.Matrix4x4 projection;
        Vault.Matrix4x4 view;

        Texture2D texture;

        private int material;
        private Vault.Render.Parameters renderParameters;

        /// <summary>
        /// Matches QuadVertex: a 12-byte position at offset 0, then an 8-byte texture coordinate at
        /// offset 12, giving the 20-byte Size.
        /// </summary>
        private readonly VertexElement[] vertexDeclarationElements =
            new VertexElement[]
            {
                new VertexElement(0, VertexElementFormat.Vector3, VertexElementUsage.Position, 0),
                new VertexElement(12, VertexElementFormat.Vector2, VertexElementUsage.TextureCoordinate, 0),
            };

        public struct QuadVertex
        {
            public const int Size = 20;

            Vault.Vector3 position;
            Vault.Vector2 textureCoord;

            public QuadVertex(Vault.Vector3 position, Vault.Vector2 textureCoord)
            {
                this.position = position;
                this.textureCoord = textureCoord;
            }
        }

        QuadVertex[] vertices = new QuadVertex[4];

        public Quad(float x, float y, float width, float height)
        {
            effect = Arena.Content.Load<Effect>("Fx//SkyboxShader");

            view = Matrix4x4.LookAt(new Vault.Vector3(0, 0, 0), new Vault.Vector3(0, 0, 10), new Vault.Vector3(0, 1, 0));
            projection = Matrix4x4.Perspective(0.7853982f, 1.7777778f, 0.1f, 25f);

            material = Arena.Renderer.Path.GetMaterial("ParticleInstancing");
            renderParameters = new Vault.Render.Parameters();

            vertexBuffer = new VertexBuffer(Arena.Renderer.Graphics.Device, new VertexDeclaration(QuadVertex.Size, vertexDeclarationElements), 4, BufferUsage.WriteOnly);
            graphicsDevice = Arena.Renderer.Graphics.Device;
            vertexDeclaration = vertexBuffer.VertexDeclaration;

            // Bottom corners sit at z = 2 and top corners at z = 3, so the rectangle leans away
            // from the camera. Texture v is 1 on the bottom edge and 0 on the top, keeping the
            // image upright.
            vertices[0] = new QuadVertex(
                 new Vault.Vector3(x, y, 2), // coordinates
                 new Vault.Vector2(0.0f, 1.0f)); //texture coordinates

            vertices[1] = new QuadVertex(
                new Vault.Vector3(x + width, y, 2),
                new Vault.Vector2(1.0f, 1.0f));

            vertices[2] = new QuadVertex(
                new Vault.Vector3(x + width, y + height, 3),
                new Vault.Vector2(1.0f, 0.0f));

            vertices[3] = new QuadVertex(
                new Vault.Vector3(x, y + height, 3),
                new Vault.Vector2(0.0f, 0.0f));

            vertexBuffer.SetData(vertices);

            indexBuffer = new IndexBuffer(Arena.Renderer.Graphics.Device, IndexElementSize.SixteenBits, 6, BufferUsage.WriteOnly);
            // Two triangles, (0, 3, 1) and (2, 1, 3), share the 1–3 diagonal and together cover
            // the rectangle.
            ushort[] indices = { 0, 3, 1, 2, 1, 3 };
            indexBuffer.SetData(indices);
        }

        public void SetTexture(Texture2D texture)
        {
            this.texture = texture;
        }

        public int GetMaterial()
        {
            return material;
        }

        public Vault.Render.Parameters GetParameters()
        {
            return renderParameters;
        }

        public void Draw()
        {
            effect.CurrentTechnique = effect.Techniques["Intro"];

            // No world matrix is applied, because the vertices are placed directly in front of the
            // camera; only view times projection is sent.
            effect.Parameters["WorldViewProjection"].SetValue(view * projection);
            effect.Parameters["ambientColor"].SetValue(1.0f);
            effect.Parameters["xTexture0"].SetValue(texture);
            foreach (EffectPass pass in effect.CurrentTechnique.Passes)
            {
                pass.Apply();

                graphicsDevice.Indices = indexBuffer;
                graphicsDevice.SetVertexBuffer(vertexBuffer);
                graphicsDevice.DrawIndexedPrimitives(PrimitiveType.TriangleList, 0, 0, 2);
            }
        }
    }
}
