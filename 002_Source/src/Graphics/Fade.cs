using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Design;
using Microsoft.Xna.Framework.Content;

namespace DalbeNo.Graphics
{
	/// <summary>
	/// Full-screen fade driven by alphaUpdate. Alpha rises from 0 to 1.2, then falls back to 0,
	/// after which nothing is drawn.
	/// </summary>
	public class Fade
	{
		private bool onFade = false;
		private float alphaUpdate = 0f;
		private Effect effect;
		private FadeDeclaration declaration = new FadeDeclaration();
		private FadeMesh fMesh;
		bool fadeOut = true;
		GraphicsDevice device;

		public Fade(GraphicsDevice device, ContentManager manager)
		{
			FadeDeclaration.InitVertexDeclaration(device);

			//CREATE AND FILL VERTEX BUFFER AND INDEX BUFFER
			VertexBuffer vBuffer = new VertexBuffer(device, FadeDeclaration.mDecl, 4, BufferUsage.WriteOnly);
			IndexBuffer iBuffer = new IndexBuffer(device, IndexElementSize.SixteenBits, 6, BufferUsage.WriteOnly);

			vBuffer.SetData(InitVertices());
			iBuffer.SetData(InitIndices());

			fMesh = new FadeMesh(vBuffer, iBuffer);
			this.device = device;

			effect = manager.Load<Effect>("FadeEffect");
		}

		private static FadeVertex[] InitVertices()
		{
			FadeVertex[] vertices = new FadeVertex[] {
				new FadeVertex(-1.0f, -1.0f),
				new FadeVertex(1.0f, -1.0f),
				new FadeVertex(-1.0f, 1.0f),
				new FadeVertex(1.0f, 1.0f)
			};

			return vertices;
		}

		private static ushort[] InitIndices()
		{
			ushort[] indices = new ushort[] {0, 1, 2, 2, 1, 3};

			return indices;
		}

		/// <summary>
		/// Starts at alpha 0 and runs the rising phase, then the falling one.
		/// </summary>
		public void SetFade()
		{
			onFade = true;
			alphaUpdate = 0;
			fadeOut = true;
		}

		/// <summary>
		/// Starts at 1.2 and runs only the falling phase.
		/// </summary>
		public void SetFadeOut()
		{
			onFade = true;
			alphaUpdate = 1.2f;
			fadeOut = false;
		}

		public bool Fading { get { return onFade; } }

		/// <summary>
		/// Returns true once, on the frame alpha reaches 1.2. That frame draws nothing, and every
		/// other call returns false.
		/// </summary>
		public bool Render(float elapsed)
		{
			if (onFade)
			{
				if (fadeOut)
				{
					alphaUpdate += elapsed;

					if (alphaUpdate >= 1.2f)
					{
						fadeOut = false;
						return true;
					}
				}
				else
				{
					alphaUpdate -= elapsed;

					// The last frame of the falling phase is still drawn, with an alpha at or
					// below zero.
					if (alphaUpdate <= 0.0f)
					{
						onFade = false;
						fadeOut = true;
					}
				}

				effect.CurrentTechnique = effect.Techniques["Fade"];

				effect.Parameters["Alpha"].SetValue(alphaUpdate);

				foreach (EffectPass pass in effect.CurrentTechnique.Passes)
				{
					pass.Apply();

					device.SetVertexBuffer(fMesh.VertexBuffer);
					device.Indices = fMesh.IndexBuffer;
					device.DrawIndexedPrimitives(PrimitiveType.TriangleList, 0, 0, fMesh.CountTriangles);

				}
			}

			return false;
		}

		public class FadeMesh
		{
			private VertexBuffer vBuffer;
			private IndexBuffer iBuffer;
			/// <summary>
			/// Must match the buffers built in the constructor: 4 vertices and 6 indices.
			/// </summary>
			private int countTriangles = 2;
			private int vertexCount = 4;

			public FadeMesh(VertexBuffer vBuffer, IndexBuffer iBuffer) { this.vBuffer = vBuffer; this.iBuffer = iBuffer; }

			public VertexBuffer VertexBuffer { get { return vBuffer; } }
			public IndexBuffer IndexBuffer { get { return iBuffer; } }
			public int CountTriangles { get { return countTriangles; } }
			public int CountVertices { get { return vertexCount; } }
		}
	}
}
