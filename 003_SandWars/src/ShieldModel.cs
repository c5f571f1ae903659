/*
 * Draws a flat ring in the x-y plane with the DustDevil material, built from 16 quads between
 * radius 4 and radius 5. The World and Color shader parameters are value objects held by the mesh,
 * so Update and Color change what the next draw uses without touching the mesh. Render rebuilds
 * the vertex and index arrays on every call, hands them to the mesh and queues one draw call for
 * each draw sequence of the material.
 */
using System.Collections.Generic;
using DalbeNo.Graphics;
using Microsoft.Xna.Framework.Graphics;
using Vault;
using Vault.Render;
using static Vault.Render.Path;
using Vault.Scene;

namespace SandWars
{
    public class ShieldModel : Vault.Scene.Model
    {
        private const int Segments = 16;

        private struct Vertex
        {
            public Vector3 position;
            public float alpha;
        }

        private class Mesh : Vault.Render.Mesh
        {
            public int material;
            private Manager graphics;
            private VertexDeclaration vertexDeclaration;
            private Vertex[] vertices;
            private int vertexCount;
            private int[] indices;
            private int indexCount;
            public Parameters parameters = new Parameters();

            public Mesh(Manager graphics)
            {
                this.graphics = graphics;
                // 16-byte vertex: position at byte 0 and alpha at byte 12 as texture coordinate 0,
                // matching the field layout of the Vertex struct.
                this.vertexDeclaration = new VertexDeclaration(16, new[]
			    {
				    new VertexElement(0, VertexElementFormat.Vector3, VertexElementUsage.Position, 0),
				    new VertexElement(12, VertexElementFormat.Single, VertexElementUsage.TextureCoordinate, 0),
			    });
            }

            public void Draw()
            {
                // Nothing is drawn until Update has supplied more than three vertices.
                if (this.vertexCount > 3)
                {
                    // Triangle count is indexCount / 3; with the full arrays that is 96 / 3 = 32.
                    graphics.Device.DrawUserIndexedPrimitives(PrimitiveType.TriangleList, this.vertices, 0, this.vertexCount, this.indices, 0, this.indexCount / 3, this.vertexDeclaration);
                }
            }

            public int GetMaterial()
            {
                return this.material;
            }
            public Parameters GetParameters()
            {
                return this.parameters;
            }
            public void Update(Vertex[] vertices, int vertexCount, int[] indices, int indexCount)
            {
                this.vertices = vertices;
                this.vertexCount = vertexCount;
                this.indices = indices;
                this.indexCount = indexCount;
            }
        }

        /// <summary>
        /// 17 vertex pairs: the pair at i = 16 repeats the positions of i = 0 but with alpha 1
        /// instead of 0, so the alpha ramp has a seam there.
        /// </summary>
        private Vertex[] vertices = new Vertex[2 * (Segments + 1)];
        /// <summary>
        /// Two triangles, and so six indices, per quad.
        /// </summary>
        private int[] indices = new int[Segments * 6];

        Mesh mesh;
        Renderer renderer;
        List<DalbeNo.Graphics.DrawCall> drawCalls = new List<DalbeNo.Graphics.DrawCall>();
        MatrixValue worldMatrix = new MatrixValue(Matrix4x4.Identity);
        Vector4Value color = new Vector4Value(new Vector4(1.0f, 1.0f, 1.0f, 1.0f));

        public ShieldModel(string name, Renderer renderer)
            : base(name)
        {
            this.renderer = renderer;

            mesh = new Mesh(renderer.Graphics);
            mesh.material = renderer.Path.GetMaterial("DustDevil");
            mesh.parameters["World"] = worldMatrix;
            mesh.parameters["Color"] = color;

            List<DrawSequence> sequences = renderer.Path.GetDrawSequences(mesh.material);
            foreach (DrawSequence s in sequences)
            {
                this.drawCalls.Add(new DalbeNo.Graphics.DrawCall(mesh, s.shader, renderer.Context, s.index | 1));
            }

        }

        public void Color(Vector4 color)
        {
            this.color.value = color;
        }

        public override void Update(Transform parent)
        {
            worldMatrix.value = parent.ToMatrix();
        }

        public override void Render(Frustum frustum)
        {
            BuildMesh();
            // The full arrays are passed, so all 34 vertices and 96 indices are used.
            mesh.Update(vertices, vertices.Length, indices, indices.Length);
            foreach (DalbeNo.Graphics.DrawCall d in drawCalls)
            {
                renderer.Path.Add(d);
            }
        }


        private void BuildMesh()
        {
            float t = 4.0f;
            float r = 5.0f;
            for (int i = 0; i <= Segments; ++i)
            {
                // The angle step is 2pi/16. For example, i = 4 gives pi/2 and direction (0, 1, 0),
                // so the inner vertex is (0, 4, 0) and the outer one is (0, 5, 0).
                float angle = i * (1.0f / Segments) * 2.0f * Math.Pi;
                Vector3 v=new Vector3(Math.Cos(angle),Math.Sin(angle),0);
                vertices[2 * i].position = v * t;
                // Alpha rises from 0 at i = 0 to 1 at i = 16 around the ring, with equal values on
                // the inner and outer vertices.
                vertices[2 * i].alpha = i * (1.0f / Segments);
                vertices[2 * i + 1].position = v * r;
                vertices[2 * i + 1].alpha =  i * (1.0f / Segments);
            }

            for (int n = 0; n < Segments; ++n)
            {
                // Even indices are inner vertices and odd ones are outer. Quad n uses inner i and
                // outer i + 1, plus i + 2 and i + 3 from the next pair; n = 0 gives triangles (0,
                // 3, 1) and (3, 0, 2).
                int i = 2 * n;

                indices[6 * n + 0] = i;
                indices[6 * n + 1] = i + 3;
                indices[6 * n + 2] = i + 1;
                indices[6 * n + 3] = i + 3;
                indices[6 * n + 4] = i;
                indices[6 * n + 5] = i + 2;

            }
        }
    }
}
