/*
 * Draws laser shots from one shared four-vertex strip. Callers queue shots with Add; each shot
 * becomes an origin, a length and an angle around Z. Render only attaches the nested mesh's draw
 * calls to the renderer path. The mesh's Draw then sets the world matrix and Length parameter for
 * each queued shot, draws two triangles per shot and empties the queue, so shots must be added
 * again for every frame they should appear.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;
using Vault;
using Vault.Render;
using static Vault.Render.Path;
using System.Runtime.InteropServices;
using Vault.Scene;
using DalbeNo.Graphics;

namespace SandWars
{
    public class LaserModel : Vault.Scene.Model
    {
        /// <summary>
        /// The sequential layout keeps position at byte 0 and alpha at byte 12, matching the
        /// offsets in Elements and the 16-byte Size stride.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct Vertex
        {
            public const int Size = 16;

            public Vector3 position; // 3 floats = 12 bytes
            public float alpha;      // 1 float  = 4 bytes
            
            /// <summary>
            /// Alpha reaches the shader as a single-float TEXCOORD0.
            /// </summary>
            public static readonly VertexElement[] Elements = new VertexElement[]
            {
                new VertexElement((short)0, Microsoft.Xna.Framework.Graphics.VertexElementFormat.Vector3,
                    Microsoft.Xna.Framework.Graphics.VertexElementUsage.Position, (byte)0), 
                new VertexElement((short)12, Microsoft.Xna.Framework.Graphics.VertexElementFormat.Single, 
                    Microsoft.Xna.Framework.Graphics.VertexElementUsage.TextureCoordinate, (byte)0)
            };
        }

        private class Mesh : Vault.Render.Mesh
        {
            private int material;
            private Vault.Render.Parameters parameters = new Parameters();
            /// <summary>
            /// Draw rewrites this shared value for each shot: x holds the shot length and y holds
            /// the mirror value.
            /// </summary>
            private Vault.Render.Vector2Value lengthValue = new Vault.Render.Vector2Value(new Vault.Vector2(1f, 1f));
            /// <summary>
            /// One world matrix value is shared by all shots and overwritten before each one is
            /// drawn.
            /// </summary>
            private Vault.Render.MatrixValue worldValue = new Vault.Render.MatrixValue(Vault.Matrix4x4.Identity);
            private Renderer renderer;
            private VertexBuffer vertexBuffer;
            private VertexDeclaration vertexDeclaration;
            private List<BulletEntry> bullets = new List<BulletEntry>();
            private List<DalbeNo.Graphics.DrawCall> drawCalls = new List<DalbeNo.Graphics.DrawCall>();
            
            private struct BulletEntry
            {
                public Vector3 position;
                public float angle;
                public float length;
                public float mirror;
                
                public BulletEntry(Vector3 position, float angle, float length, float mirror)
                {
                    this.position = position;
                    this.angle = angle;
                    this.length = length;
                    this.mirror = mirror;
                }
            }
            
            public Mesh(Renderer renderer, float width, Vault.Vector4 color)
            {
                this.renderer = renderer;
                this.vertexDeclaration = new VertexDeclaration(Vertex.Size, Vertex.Elements);
                this.vertexBuffer = BuildMesh(renderer.Graphics.Device, this.vertexDeclaration, width);
                // The mesh draws with the path's "Bullet" material, and one draw call is created
                // per draw sequence of that material.
                this.material = renderer.Path.GetMaterial("Bullet");
                this.parameters["World"] = this.worldValue;
                this.parameters["Length"] = this.lengthValue;
                this.parameters["Color"] = new Vector4Value(color);
                List<DrawSequence> drawSequences = renderer.Path.GetDrawSequences(this.material);
                // This pre-sizes the queue for 50 shots; more are still accepted as the list
                // grows.
                this.bullets.Capacity = 50;
                foreach (Vault.Render.Path.DrawSequence drawSequence in drawSequences)
                {
                    this.drawCalls.Add(new DalbeNo.Graphics.DrawCall((Vault.Render.Mesh)this, drawSequence.shader, renderer.Context, drawSequence.index | 1));
                }
            }
            
            private static VertexBuffer BuildMesh(GraphicsDevice device, VertexDeclaration declaration, float width)
            {
                Vertex[] data = new Vertex[4];
                // The strip spans x from -1 to 0. The vertices are (-1, -w), (-1, w), (0, -2w) and
                // (-0.5, 2w), and strip order 0-1-2, 1-2-3 gives two triangles. Every vertex has
                // alpha 1.
                data[0].position = new Vector3(-1f, -width, 0f);
                data[0].alpha = 1f;
                data[1].position = new Vector3(-1f, width, 0f);
                data[1].alpha = 1f;
                data[2].position = new Vector3(0f, -width * 2f, 0f);
                data[2].alpha = 1f;
                data[3].position = new Vector3(-0.5f, width * 2f, 0f);
                data[3].alpha = 1f;
                // The buffer is filled once here and never rewritten.
                VertexBuffer vertexBuffer = new VertexBuffer(device, declaration, 4, BufferUsage.None);
                vertexBuffer.SetData<Vertex>(data);
                return vertexBuffer;
            }
            
            public void Draw()
            {
                GraphicsDevice device = this.renderer.Graphics.Device;
                device.SetVertexBuffer(this.vertexBuffer);
                foreach (BulletEntry bullet in this.bullets)
                {
                    ((Vault.Render.ValueImplementation<Vault.Matrix4x4>)(Vault.Render.MatrixValue)this.worldValue).value = Vault.Matrix4x4.Rotation(bullet.angle, 0f, 0f, 1f) * Vault.Matrix4x4.Translation(bullet.position);
                    ((Vault.Render.ValueImplementation<Vault.Vector2>)(Vault.Render.Vector2Value)this.lengthValue).value.x = bullet.length;
                    ((Vault.Render.ValueImplementation<Vault.Vector2>)(Vault.Render.Vector2Value)this.lengthValue).value.y = bullet.mirror;
                    // The casts above write straight into the shared parameter values. Each shot
                    // therefore has its rotation about Z by its angle, its translation to its
                    // origin and its length and mirror in place before the first draw call is
                    // committed.
                    this.drawCalls[0].Commit();
                    // With a triangle strip, four vertices give exactly two primitives.
                    device.DrawPrimitives(PrimitiveType.TriangleStrip, 0, 2);
                }
                // Clearing after drawing leaves the queue empty for the next frame's Add calls.
                this.Clear();
            }
            
            public int GetMaterial()
            {
                return this.material;
            }
            
            public Vault.Render.Parameters GetParameters()
            {
                return this.parameters;
            }
            
            public void Add(Vector3 position, float length, float mirror, float angle)
            {
                this.bullets.Add(new BulletEntry(position, angle, length, mirror));
            }
            
            public void Clear()
            {
                this.bullets.Clear();
            }
            
            public void Attach()
            {
                foreach (DalbeNo.Graphics.DrawCall drawCall in this.drawCalls)
                {
                    // Every call to Attach adds all the draw calls to the path again, and Render
                    // calls it once each time the model is rendered.
                    this.renderer.Path.Add((Vault.Render.DrawCall)drawCall);
                }
            }
        }

        private Mesh mesh;
        public int ModelTypeBullet{ get; set;}
      
        public LaserModel(string name, float width, Vector4 color, Renderer renderer) : base(name)
        {
            this.mesh = new Mesh(renderer, width, color);
        }

        public void Add(Vector3 origin, Vector3 target, Vector3 heading, float mirror)
        {
            // The length is the origin-to-target distance. For example, origin (0, 0, 0) and
            // target (3, 4, 0) give 5.
            float length = (target - origin).Norm();
            // Only the heading's x and y count. A heading of (0, 1, z) gives π/2 whatever z is.
            float angle = Vault.Math.Atan2(heading.y, heading.x);
            this.mesh.Add(origin, length, mirror, angle);
        }

        public void Clear()
        {
            this.mesh.Clear();
        }

        public override void Render(Frustum frustum)
        {
            // Render does no frustum test; it only attaches the mesh.
            this.mesh.Attach();
        }
    }
}
