using System.Collections.Generic;
using Vault;
using Vault.Render;
using Vault.Scene;
using Microsoft.Xna.Framework.Graphics;
using Model = Vault.Scene.Model;

namespace DalbeNo.Graphics
{
	/// <summary>
	/// Draws a box for every model that implements DrawBounds. The class is itself the mesh of its
	/// single draw call, so every box reuses that call with a new World value.
	/// </summary>
	public class BoundsRenderer : Mesh
	{
		private IEnumerable<Model> models = null;
		private int material;

		private Geometry<VertexPositionNormalUV> boxPrimitive;
		private Renderer renderer;

		private DrawCall drawCall;
		private MatrixValue world = new MatrixValue(Matrix4x4.Identity);
		private Parameters parameters = new Parameters();

		public BoundsRenderer(Renderer renderer)
		{
			this.renderer = renderer;
			material = renderer.Path.GetMaterial("Bounds");

			parameters["World"] = world;

			// Spans -1 to 1 on every axis, so scaling by the radii and moving to the center covers
			// the bounds exactly.
			boxPrimitive = Primitive.Box(renderer.Graphics.Device, -1, 1, 1, -1, -1, 1);

			List<Path.DrawSequence> sequences = renderer.Path.GetDrawSequences(material);
			// Only the first draw sequence of "Bounds" is used, so the path must provide at least
			// one.
			Path.DrawSequence sequence = sequences[0];

			drawCall = new DrawCall(this, sequence.shader, renderer.Context, sequence.index | 1);
		}

		public void Draw()
		{
			// SetModels must be called first; models starts out null.
			foreach (Model model in models)
			{
				DrawBounds drawBounds = model as DrawBounds;

				if (drawBounds != null)
					drawBounds.DrawBounds(this);
			}
		}

		public int GetMaterial()
		{
			return material;
		}

		public Parameters GetParameters()
		{
			return parameters;
		}

		public void SetModels(IEnumerable<Model> models)
		{
			this.models = models;
		}

		public void Draw(AxisAlignedBox box, Matrix4x4 transform)
		{
			// World is set before Commit so the committed parameters carry this box's matrix.
			world.value = Matrix4x4.Scaling(box.box.radii) * Matrix4x4.Translation(box.center) * transform;
			drawCall.Commit();

			boxPrimitive.Draw();
		}

		public DrawCall DrawCall { get { return drawCall; } }
	}
}
