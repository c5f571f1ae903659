using DalbeNo.Graphics;

using Vault;
using Vault.Scene;
using Vault.Render;
using Microsoft.Xna.Framework.Graphics;

using System.Collections.Generic;

namespace SandWars
{
    /// <summary>
    /// Pools InstancingMeshes. QueueRenderData claims a free mesh for each data set, and Render
    /// submits the claimed meshes and frees them, so both run once per frame in that order.
    /// </summary>
    public class ParticleRendererInstancing : Vault.Scene.Model
    {
        /// <summary>
        /// Offsets follow the sizes: Vector3 takes 12 bytes, Color 4 and each float 4, so these
        /// elements read bytes 0 to 23 of each instance.
        /// </summary>
        private readonly VertexElement[] vertexDeclarationElements = new VertexElement[]
        {
            new VertexElement(0, VertexElementFormat.Vector3, VertexElementUsage.Position, 0),
            new VertexElement(12, VertexElementFormat.Color, VertexElementUsage.Color, 0),
            new VertexElement(16, VertexElementFormat.Single, VertexElementUsage.PointSize, 0),
            new VertexElement(20, VertexElementFormat.Single, VertexElementUsage.TextureCoordinate, 0)
        };

        private struct RenderPackage
        {
            public DalbeNo.Graphics.DrawCall DrawCall;
            public InstancingMesh Mesh;
        }

        private ParticleQuad particleQuad;
        private VertexDeclaration vertexDeclaration;
        private List<RenderPackage> renderPackages = new List<RenderPackage>();
        private int material;

        public ParticleRendererInstancing() :
            base("ParticleRendererInstancing")
        {
            this.material = Arena.Renderer.Path.GetMaterial("ParticleInstancing");
            
            // The 72-byte stride must agree with the per-element layout of the Particle array
            // uploaded in SetParticleData.
            this.vertexDeclaration = new VertexDeclaration(72, vertexDeclarationElements); // per instance; the corner stream (POSITION1) is ParticleQuad.VertexBufferIndices

            this.particleQuad = new ParticleQuad(Arena.Renderer.Graphics.GraphicsDevice);          
        }

        /// <summary>
        /// Queues the particle data to render in this model.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <param name="texture">The texture to use for rendering the particles.</param>
        public void QueueRenderData(ParticleData data, Texture2D texture)
        {
            // No mesh is claimed when there are no live particles.
            if (data.NumActiveParticles == 0)
                return;

            for (int i = 0; i < renderPackages.Count; i++)
            {
                // The first mesh not claimed this frame whose capacity is at least
                // ParticleDataSize is reused, even if it is much larger. Meshes are never
                // released, so the pool grows to the most data sets queued in one frame.
                if (!renderPackages[i].Mesh.IsUsed && renderPackages[i].Mesh.ParticleBufferSize >= data.ParticleDataSize)
                {
                    renderPackages[i].Mesh.SetParticleData(data);
                    renderPackages[i].Mesh.SetTexture(texture);
                    renderPackages[i].Mesh.IsUsed = true;
                    renderPackages[i].DrawCall.Commit();

                    return;
                }
            }

            // Create a new instancing mesh.
            InstancingMesh mesh = new InstancingMesh((int)data.ParticleDataSize, particleQuad, vertexDeclaration);
            // The new mesh is sized to this data's capacity, so later it can only be reused for
            // data of that size or smaller.
            mesh.SetParticleData(data);
            mesh.SetTexture(texture);
            mesh.IsUsed = true;

            List<Vault.Render.Path.DrawSequence> list = Arena.Renderer.Path.GetDrawSequences(material);

            // Create a draw command for this mesh.
            DalbeNo.Graphics.DrawCall call = new DalbeNo.Graphics.DrawCall(mesh, list[0].shader, Arena.Renderer.Context, list[0].index | 1);

            // The draw call is built once per mesh and reused every frame that mesh is claimed.
            renderPackages.Add(new RenderPackage { DrawCall = call, Mesh = mesh });
        }

        /// <summary>
        /// Submits each render package, render package DrawCall will set the renderer manager up for rendering.
        /// </summary>
        /// <param name="frustum">The cameras frustum.</param>
        public override void Render(Frustum frustum)
        {
            // Clearing IsUsed after submitting returns the mesh to the pool. Data must be queued
            // again every frame to keep drawing.
            for (int i = 0; i < renderPackages.Count; i++)
            {
                if (renderPackages[i].Mesh.IsUsed)
                {
                    Arena.Renderer.Path.Add(renderPackages[i].DrawCall);
                    renderPackages[i].Mesh.IsUsed = false;
                }
            }
        }

        /// <summary>
        /// Mesh wrapping a fixed-capacity per-instance particle buffer plus the shared quad.
        /// </summary>
        class InstancingMesh : Mesh
        {
            /// <summary>
            /// Initializes a new instance of the <see cref="InstancingMesh"/> class.
            /// </summary>
            /// <param name="numParticles">The num particles.</param>
            /// <param name="geometry">The geometry.</param>
            /// <param name="vertexDeclaration">The vertex declaration.</param>
            public InstancingMesh(int numParticles, ParticleQuad geometry, VertexDeclaration vertexDeclaration)
            {
                this.numParticles = numParticles;
                this.geometry = geometry;
                this.usedFlag = false;
                this.material = Arena.Renderer.Path.GetMaterial("ParticleInstancing");
                this.renderParameters = new Parameters();
                // The capacity is fixed here. QueueRenderData only hands in data whose
                // ParticleDataSize is no larger than it.
                this.particleBuffer = new VertexBuffer(Arena.Renderer.Graphics.GraphicsDevice,
                    vertexDeclaration, numParticles, BufferUsage.WriteOnly);
                this.graphicsDevice = Arena.Renderer.Graphics.GraphicsDevice;
                this.vertexDeclaration = vertexDeclaration;
            }

            /// <summary>
            /// Gets the particle buffer size.
            /// </summary>
            /// <value>
            /// The size of the particle buffer.
            /// </value>
            public int ParticleBufferSize
            {
                get { return numParticles; }
            }

            /// <summary>
            /// Sets the texture.
            /// </summary>
            /// <param name="texture">The texture.</param>
            public void SetTexture(Texture2D texture)
            {
                renderParameters[(Handle)"SpriteTexture"].Set((Texture)texture);
            }

            /// <summary>
            /// Gets or sets a value indicating whether mesh data is being used.
            /// </summary>
            public bool IsUsed
            {
                get { return usedFlag; }
                set { usedFlag = value; }
            }

            /// <summary>
            /// Gets the mesh material.
            /// </summary>
            public int GetMaterial()
            {
                return material;
            }

            /// <summary>
            /// Gets the mesh parameters.
            /// </summary>
            public Parameters GetParameters()
            {
                return renderParameters;
            }

            /// <summary>
            /// Allows the updated particle data to be passed to the mesh.
            /// </summary>
            /// <param name="particleData">The particle data.</param>
            public void SetParticleData(ParticleData particleData)
            {
                this.particleData = particleData;
                // The whole array is uploaded, inactive slots included. Only the first
                // numActiveParticles instances are drawn.
                this.particleBuffer.SetData(particleData.Particles);
                this.numActiveParticles = (int)particleData.NumActiveParticles;
            }

            /// <summary>
            /// Assumes that all render data such as shader textures and parameters
            /// is set, rendering now occurs.
            /// </summary>
            public void Draw()
            {
                // Stream 0 advances per vertex with the corner ids. Stream 1 advances once per
                // instance (frequency 1) with the particle data.
                graphicsDevice.SetVertexBuffers(new VertexBufferBinding(geometry.VertexBufferIndices), new VertexBufferBinding(particleBuffer, 0, 1));
                graphicsDevice.Indices = geometry.IndexBuffer;
                // Two triangles from the six indices are drawn once for each active particle.
                graphicsDevice.DrawInstancedPrimitives(PrimitiveType.TriangleList, 0, 0, 2, numActiveParticles);
                // Unbinding keeps these streams from leaking into the next draw on the device.
                graphicsDevice.SetVertexBuffer(null);
            }

            // Private members.
            private GraphicsDevice graphicsDevice;
            private VertexBuffer particleBuffer;
            private ParticleQuad geometry;
            private VertexDeclaration vertexDeclaration;

            private int numParticles, numActiveParticles;
            private int material;
            private bool usedFlag;
            private Vault.Render.Parameters renderParameters;

            private ParticleData particleData;
        }
    }
}
