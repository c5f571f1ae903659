/*
 * A scene model that draws one shared geometry through several meshes, each with its own material.
 * All meshes share a single World value and, when skinned, a single Bones value. Update refreshes
 * World once per frame, and every mesh then sees the new matrix. Draw calls are built per mesh
 * from the render path's draw sequences for that mesh's material, and Render queues all of them.
 * Meshes and skin must be in place before draw calls are created, since AddSkin replaces the mesh
 * objects.
 */
using System.Collections.Generic;
using Vault;
using Vault.Scene;
using Vault.Render;
using Microsoft.Xna.Framework.Graphics;

namespace DalbeNo.Graphics
{
	public class Model<Vertex> : Vault.Scene.Model, DrawBounds
		where Vertex : struct, DalbeNo.Graphics.Vertex
	{
		public FbxSkin					skin = null;

		Geometry<Vertex>						geometry = null;
		Renderer								renderer = null;
		/// <summary>
		/// Shared by reference in every mesh material's "World" parameter.
		/// </summary>
		MatrixValue								world    = new MatrixValue(Matrix4x4.Identity);
		/// <summary>
		/// Points at the skin's transform array once AddSkin runs, and is shared by every skinned
		/// mesh's "Bones" parameter.
		/// </summary>
		MatrixArrayValue						bones    = new MatrixArrayValue(null);
		List<Mesh<Vertex>>						meshes   = new List<Mesh<Vertex>>();
		List<DrawCall>							drawCalls = new List<DrawCall>();

		public Model(string name, Renderer renderer, Geometry<Vertex> geometry) : base(name)
		{
			this.renderer = renderer;
			this.geometry = geometry;
		}

		/// <summary>
		/// Builds a single mesh over the whole geometry with the named material, then its draw
		/// calls.
		/// </summary>
		public Model(string name, Geometry<Vertex> geometry, Renderer renderer, string materialName) : base(name)
		{
			this.renderer = renderer;
			this.geometry = geometry;

			Material material = new Material();
			material.index = renderer.Path.GetMaterial(materialName);
			AddMesh(new Mesh<Vertex>(geometry, material));

			foreach (Vault.Render.Mesh mesh in meshes)
				CreateDrawCalls(mesh);
		}

		public Model(Model<Vertex> model) : this(model, null) { }

		/// <summary>
		/// Shares the source's geometry and renderer but clones each material, so the copies can
		/// change their parameters on their own. The skin is cloned with the given cloner.
		/// </summary>
		public Model(Model<Vertex> model, object cloner) : base(model.Name)
		{
			geometry = model.geometry;
			renderer = model.renderer;
			foreach (Mesh<Vertex> mesh in model.Meshes)
			{
				Mesh<Vertex> clonedMesh = new Mesh<Vertex>(geometry, mesh.material.Clone(), mesh.startIndex, mesh.indexCount, mesh.minVertex, mesh.vertexCount);
				AddMesh(clonedMesh);
			}

			// clone skin
			if (model.skin != null) 
				AddSkin((FbxSkin)model.skin.Clone(cloner)); 

			foreach (Vault.Render.Mesh mesh in meshes)
				CreateDrawCalls(mesh);

		}

		public void CreateDrawCalls(Vault.Render.Mesh mesh)
		{
			// create draw call
			List<Vault.Render.Path.DrawSequence> drawSequences = renderer.Path.GetDrawSequences(mesh.GetMaterial());
			foreach (Vault.Render.Path.DrawSequence drawSequence in drawSequences)
				drawCalls.Add(new DrawCall(mesh, drawSequence.shader, renderer.Context, drawSequence.index | 1));
		}

		/// <summary>
		/// Rebuilds every draw call, for example after a mesh material's index changes.
		/// </summary>
		public void UpdateDrawCalls()
		{
			drawCalls.Clear();
			foreach (Vault.Render.Mesh mesh in meshes)
				CreateDrawCalls(mesh);
		}

		public override Vault.Scene.Node Clone(object cloner)
		{
			return new Model<Vertex>(this, cloner);
		}

		public void AddMesh(Mesh<Vertex> mesh)
		{
			mesh.material.parameters[(Vault.Render.Handle)"World"] = world;
			meshes.Add(mesh);
		}

		/// <summary>
		/// Replaces every existing mesh with a skinned wrapper. Meshes added later are not wrapped.
		/// </summary>
		public void AddSkin(FbxSkin deformer)
		{ 
			skin = deformer; 
			bones.value = skin.transforms;

			// skinning vertex buffer
			int vertexSize = 4*4+4*4;
			// 32 bytes per vertex: two Vector4 elements at offsets 0 and 16, declared as texture
			// coordinates 1 and 2.
			VertexBuffer vertexBuffer = new VertexBuffer(renderer.Graphics.Device, new VertexDeclaration(vertexSize, new VertexElement(0, VertexElementFormat.Vector4, VertexElementUsage.TextureCoordinate, 1), new VertexElement(16, VertexElementFormat.Vector4, VertexElementUsage.TextureCoordinate, 2)), skin.vertices.Length, BufferUsage.WriteOnly);
			vertexBuffer.SetData<FbxSkin.Vertex>(skin.vertices);
			for (int p = 0; p < meshes.Count; p++) 
			{ 
				meshes[p] = new SkinMesh<Vertex>(meshes[p], vertexBuffer); 
				meshes[p].material.parameters[(Vault.Render.Handle)"Bones"] = bones;
			}
		}

		public override void Update(Transform parent)
		{
			world.value = parent.ToMatrix();
		}

		/// <summary>
		/// Every draw call is queued each time; the frustum is not consulted.
		/// </summary>
		public override void Render(Frustum frustum)
		{
			// add models to path
			foreach (DrawCall drawCall in drawCalls)
				renderer.Path.Add(drawCall);
		}

		public IEnumerable<Mesh<Vertex>> Meshes
		{
			get { return meshes; }
		}

		public void DrawBounds(BoundsRenderer renderer)
		{
			renderer.Draw(geometry.BoundingBox, world.value);
		}
	}
}
