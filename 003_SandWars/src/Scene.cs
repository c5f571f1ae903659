/*
 * Draws a flat ring in the XY plane: 16 segments between radius 5 and radius 8, with alpha rising
 * from 0 to 1 around the ring. Each Render rebuilds the vertex and index arrays, hands them to the
 * nested Mesh, and queues one draw call for each sequence the "DustDevil" material returns. Update
 * stores the parent transform as the World parameter, and Color sets the Color parameter. The
 * nested Mesh draws the arrays as an indexed triangle list straight from memory.
 */
using System;


using Microsoft.Xna.Framework.Graphics;

using DalbeNo.Graphics;


namespace SandWars
{   
    public class DustDevilModel : Vault.Scene.Model
    {
	    const int Segments = 16;

        Mesh mesh;
        Renderer renderer;
        /// <summary>
        /// There are Segments + 1 = 17 inner and outer pairs, giving 34 vertices. The last pair
        /// sits at angle 2π, on top of the first, but with alpha 1 instead of 0, so the ring has a
        /// visible seam.
        /// </summary>
        Vertex[] vertices = new Vertex[2 + Segments * 2];
        /// <summary>
        /// Each segment uses two triangles of three indices, which gives 96 indices.
        /// </summary>
        int[] indices = new int[Segments * 6];
        
        System.Collections.Generic.List<DrawCall> drawCalls = new System.Collections.Generic.List<DrawCall>();
        
        Vault.Render.MatrixValue worldMatrix = new Vault.Render.MatrixValue(Vault.Matrix4x4.Identity);
        Vault.Render.Vector4Value color = new Vault.Render.Vector4Value(new Vault.Vector4(1, 1, 1, 1));

        public DustDevilModel(string name, Renderer renderer) : base(name)
        {
            this.renderer = renderer;
            mesh = new Mesh(renderer.Graphics);
            mesh.material = renderer.Path.GetMaterial("DustDevil");
            mesh.parameters["World"] = worldMatrix;
            mesh.parameters["Color"] = color;

            // create one draw call per pass
            var draws = renderer.Path.GetDrawSequences(mesh.material);
            foreach (var draw in draws)
                drawCalls.Add(new DrawCall(mesh, draw.shader, renderer.Context, draw.index | 1));
        }

        public void Color(Vault.Vector4 color)
        {
            this.color.value = color;
        }


        public override void Update(Vault.Transform parent)
        {
            worldMatrix.value = parent.ToMatrix();
        }

        public override void Render(Vault.Frustum frustum)
        {
            // Mesh.Update keeps references to these arrays, not copies, so what BuildMesh writes
            // is what the next Draw reads.
            BuildMesh();
            mesh.Update(vertices, vertices.Length, indices, indices.Length);

            foreach (var d in drawCalls)
                renderer.Path.Add(d);
        }

        void BuildMesh()
        {
            float innerRadius = 5;
            float outerRadius = 8;

            for (int i = 0; i < Segments + 1; ++i)
            {
                // For example, i = 4 gives 4/16 × 2π = π/2, and i = 16 comes back to 2π.
                float angle = (float)i / (float)Segments * 2.0f * Vault.Math.Pi;
                var dir = new Vault.Vector3((float)Vault.Math.Cos(angle), (float)Vault.Math.Sin(angle), 0);

                vertices[2 * i + 0].position = dir * innerRadius;
                vertices[2 * i + 0].alpha = (float)i / (float)Segments;
                
                vertices[2 * i + 1].position = dir * outerRadius;
                vertices[2 * i + 1].alpha = (float)i / (float)Segments;
            }
            
            for (int i = 0; i < Segments; ++i)
            {
                int index = 2 * i;

                // Segment i uses inner i (2i), outer i (2i+1), inner i+1 (2i+2) and outer i+1
                // (2i+3). Its triangles are inner i, outer i+1, outer i and outer i+1, inner i,
                // inner i+1.
                indices[6 * i + 0] = index;
                indices[6 * i + 1] = index + 3;
                indices[6 * i + 2] = index + 1;
                
                indices[6 * i + 3] = index + 3;
                indices[6 * i + 4] = index + 0;
                indices[6 * i + 5] = index + 2;
            }           
        }

        struct Vertex
        {
            public Vault.Vector3 position;
            public float alpha;
        };

        class Mesh : Vault.Render.Mesh
        {
            public int material;
            public Vault.Render.Parameters parameters = new Vault.Render.Parameters();

            Manager graphics;
            VertexDeclaration vertexDeclaration;

            Vertex[] vertices;
            int vertexCount;
            int[] indices;
            int indexCount;

            public Mesh(Manager graphics)
            {
                this.graphics = graphics;
                // The 16-byte stride holds three position floats, then alpha as a single float at
                // offset 12, read as texture coordinate 0. It must match the Vertex struct's field
                // order.
                this.vertexDeclaration = new VertexDeclaration(4 * sizeof(float),
                    new VertexElement(0, VertexElementFormat.Vector3, 
                        Microsoft.Xna.Framework.Graphics.VertexElementUsage.Position, 0),
                    new VertexElement(3 * sizeof(float), VertexElementFormat.Single, 
                        Microsoft.Xna.Framework.Graphics.VertexElementUsage.TextureCoordinate, 0));
            }

            public void Draw()
            {
                // Nothing is drawn until Update has supplied more than 3 vertices; the count is 0
                // before the first Update. With the full ring, 96 indices make 32 triangles.
                if (vertexCount > 3)
                {
                    graphics.Device.DrawUserIndexedPrimitives(Microsoft.Xna.Framework.Graphics.PrimitiveType.TriangleList, vertices, 0, vertexCount, indices, 0, indexCount / 3, vertexDeclaration);
                }
            }

            public int GetMaterial()
            {
                return material;
            }

            public Vault.Render.Parameters GetParameters()
            {
                return parameters;
            }

            public void Update(Vertex[] vertices, int vertexCount, int[] indices, int indexCount)
            {
                this.vertices = vertices;
                this.vertexCount = vertexCount;

                this.indices = indices;
                this.indexCount = indexCount;
            }
        };
    }   
}
