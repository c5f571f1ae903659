/*
 * Draws an expanding flat ring or disc in the scene until it reaches a target radius, then removes
 * it. Shockwave creates a ShockwaveModel, adds it to Arena.Scene and must have Update called each
 * frame. A false return means the model has just been taken out of the scene and the shockwave is
 * finished. The model grows its scale linearly with elapsed time. On each Render it writes the
 * world matrix, radius and centre into the mesh's shared parameter set and queues its prebuilt
 * draw calls. The mesh is a unit circle fan built once on the GPU.
 */
using System;

namespace SandWars
{
    public class Shockwave : Ghost
    {
        ShockwaveModel mModel;

        public Shockwave(
            Vault.Vector3 position, float finalRadius, float spreadSpeed, Vault.Vector3 color)
        {
            // Duration is distance over speed: a final radius of 10 at speed 5 gives 2 seconds.
            // Under float rules a speed of 0 gives an infinite duration, so the scale stays 0 and
            // Update keeps returning true.
            mModel = new ShockwaveModel(position, finalRadius / spreadSpeed, finalRadius, color);
            Arena.Scene.Add(mModel);
        }

        public bool Update(float elapsed)
        {
            mModel.Update(elapsed);
            // Checked after the model update, so the last frame renders at exactly or just past
            // the full radius.
            if (mModel.Elapsed >= mModel.TimeRequired)
            {
                Arena.Scene.Remove(mModel);
                return false;
            }

            return true;
        }

        private class ShockwaveModel : Vault.Scene.Model
        {
            float mScale;
            float mRadius;

            float mElapsed;
            float mTimeRequired;
            /// <summary>
            /// Built once in the constructor and queued again on every Render.
            /// </summary>
            System.Collections.Generic.List<DalbeNo.Graphics.DrawCall> mDrawCalls = new System.Collections.Generic.List<DalbeNo.Graphics.DrawCall>();
            Vault.Matrix4x4 mWorld;
            Vault.Vector3 mPosition;
            ShockwaveMesh mMesh;

            public ShockwaveModel(Vault.Vector3 center, float timeRequired, float radius, Vault.Vector3 color)
                : base("ShockwaveModel")
            {
                // mScale is still 0 here, so the first parameters describe a zero-radius ring at
                // the centre until Update and Render run.
                mWorld = Vault.Matrix4x4.Translation(center);
                mPosition = center;
                mTimeRequired = timeRequired;
                mElapsed = 0;
                mRadius = radius;
                mMesh = new ShockwaveMesh(35, color);
                mMesh.RenderParameters["World"].Set(mWorld);
                mMesh.RenderParameters["gCircleRadius"].Set(mScale);
                mMesh.RenderParameters["gCenterPosition"].Set(new Vault.Vector4(mPosition.x, mPosition.y, mPosition.z, 1));

                System.Collections.Generic.List<Vault.Render.Path.DrawSequence> draws =
                    Arena.Renderer.Path.GetDrawSequences(mMesh.GetMaterial());

                foreach (var draw in draws)
                {
                    // One draw call per draw sequence the render path lists for the mesh's
                    // material, all sharing this mesh and its parameter set.
                    mDrawCalls.Add(new DalbeNo.Graphics.DrawCall(mMesh, draw.shader, Arena.Renderer.Context, draw.index | 1));
                }
            }

            public override void Render(Vault.Frustum frustum)
            {
                // The unit-circle vertices are scaled in x and y by mScale and translated to the
                // centre. z isn't scaled because every vertex has z = 0, so the rim's radius
                // equals mScale, which is also sent as gCircleRadius.
                mWorld =
                  Vault.Matrix4x4.Scaling(mScale, mScale, 1) *
                  Vault.Matrix4x4.Translation(mPosition);

                mMesh.RenderParameters["World"].Set(mWorld);
                mMesh.RenderParameters["gCircleRadius"].Set(mScale);
                mMesh.RenderParameters["gCenterPosition"].Set(new Vault.Vector4(mPosition.x, mPosition.y, mPosition.z, 1));

                foreach (var dc in mDrawCalls)
                {
                    Arena.Renderer.Path.Add(dc);
                }

            }

            /// <summary>
            /// Scale grows linearly from 0 to MaxRadius; with TimeRequired 2 and MaxRadius 10, half
            /// a second in gives 0.5 / 2 * 10 = 2.5.
            /// </summary>
            public void Update(float elapsed)
            {
                Elapsed += elapsed;
                mScale = Elapsed / TimeRequired * MaxRadius;
            }

            public float Elapsed
            {
                get { return mElapsed; }
                set { mElapsed = value; }
            }

            public float TimeRequired
            {
                get { return mTimeRequired; }
            }

            public float MaxRadius { get { return mRadius; } }

            private class ShockwaveMesh : Vault.Render.Mesh
            {
                /// <summary>
                /// The same object is returned by GetParameters and RenderParameters. It holds
                /// ringColor, set here, plus the World, gCircleRadius and gCenterPosition values
                /// the model rewrites.
                /// </summary>
                public Vault.Render.Parameters mParameters;
                int mMaterial;
                uint mNumVertices;
                Microsoft.Xna.Framework.Graphics.VertexBuffer mVertexBuffer;
                Microsoft.Xna.Framework.Graphics.VertexDeclaration mDecl;
                Microsoft.Xna.Framework.Graphics.IndexBuffer mIndexBuffer;

                public ShockwaveMesh(uint resolution, Vault.Vector3 color)
                {
                    mMaterial = Arena.Renderer.Path.GetMaterial("Shockwave");
                    // One centre vertex plus resolution + 1 rim vertices; the last rim vertex
                    // lands at 2π and repeats the first, closing the circle. With 35 this gives 37
                    // vertices.
                    mNumVertices = resolution + 2;

                    mParameters = new Vault.Render.Parameters();
                    mParameters["ringColor"] = new Vault.Render.Vector3Value(color);
                    mVertexBuffer = new Microsoft.Xna.Framework.Graphics.VertexBuffer(
                        Arena.Renderer.Graphics.Device, new Microsoft.Xna.Framework.Graphics.VertexDeclaration(ShockVertex.Size, ShockVertex.Elements), (int)mNumVertices,
                        Microsoft.Xna.Framework.Graphics.BufferUsage.WriteOnly);
                    mDecl = mVertexBuffer.VertexDeclaration;

                    ShockVertex[] vertices = new ShockVertex[mNumVertices];
                    vertices[0].Position = new Vault.Vector3(0, 0, 0);
                    float t = 0;
                    // Angle step for the rim: the loop starts at t = 0 and places vertices 1
                    // through mNumVertices - 1 on the unit circle.
                    float dt = Vault.Math.TwoPi / resolution;
                    for (int i = 1; i < mNumVertices; ++i)
                    {
                        Vault.Vector3 v;
                        v.x = Vault.Math.Cos(t);
                        v.y = Vault.Math.Sin(t);
                        v.z = 0;
                        vertices[i].Position = v;
                        t += dt;
                    }

                    mVertexBuffer.SetData(vertices);

                    // the triangle fan as a triangle list: (0, i, i + 1)
                    ushort[] fan = new ushort[3 * (mNumVertices - 2)];
                    // Index k belongs to triangle j = k / 3. Slot 0 is the centre, and slots 1 and
                    // 2 give j + 1 and j + 2. For example, k = 3, 4, 5 yields 0, 2, 3, and with
                    // resolution 35 the last triangle is (0, 35, 36).
                    for (int k = 0; k < fan.Length; ++k) fan[k] = (ushort)(k % 3 == 0 ? 0 : k / 3 + k % 3);
                    mIndexBuffer = new Microsoft.Xna.Framework.Graphics.IndexBuffer(Arena.Renderer.Graphics.Device, Microsoft.Xna.Framework.Graphics.IndexElementSize.SixteenBits, fan.Length, Microsoft.Xna.Framework.Graphics.BufferUsage.WriteOnly);
                    mIndexBuffer.SetData(fan);
                }

                public int GetMaterial()
                {
                    return mMaterial;
                }
                public Vault.Render.Parameters GetParameters()
                {
                    return mParameters;
                }

                public void Draw()
                {
                    Microsoft.Xna.Framework.Graphics.GraphicsDevice device = Arena.Renderer.Graphics.Device;
                    device.SetVertexBuffer(mVertexBuffer);
                    device.Indices = mIndexBuffer;
                    // One triangle per rim segment, which is resolution triangles, matching the
                    // index buffer's length divided by three.
                    device.DrawIndexedPrimitives(Microsoft.Xna.Framework.Graphics.PrimitiveType.TriangleList, 0, 0, (int)(mNumVertices - 2));
                }

                public Vault.Render.Parameters RenderParameters
                {
                    get { return mParameters; }
                }
                private struct ShockVertex
                {
                    public readonly static Microsoft.Xna.Framework.Graphics.VertexElement[] Elements;
                    /// <summary>
                    /// A single 12-byte Vector3 position at offset 0, the only element listed in
                    /// Elements.
                    /// </summary>
                    public const int Size = 12;

                    public Vault.Vector3 Position;

                    static ShockVertex()
                    {
                        Elements = new Microsoft.Xna.Framework.Graphics.VertexElement[]
                        {
                            new Microsoft.Xna.Framework.Graphics.VertexElement(0, Microsoft.Xna.Framework.Graphics.VertexElementFormat.Vector3,
                                Microsoft.Xna.Framework.Graphics.VertexElementUsage.Position, 0)
                        };
                    }

                    public ShockVertex(Vault.Vector3 pos)
                    {
                        Position = pos;
                    }
                }
            }
        }
    }
}
