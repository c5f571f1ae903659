using System.Runtime.InteropServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Vault;

namespace DalbeNo.Graphics
{
	/// <summary>
	/// Sequential layout keeps the bytes as two floats, matching the single Vector2 element at
	/// offset 0.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct FadeVertex
	{
		private Vector2 position;
		/// <summary>
		/// 8 bytes, used as the stride of mDecl.
		/// </summary>
		public const byte VertexSize = sizeof(float) * 2;

		public FadeVertex(Vector2 position)
		{
			this.position = position;
		}

		public FadeVertex(float x, float y)
		{
			this.position.x = x;
			this.position.y = y;
		}
	}

	public class FadeDeclaration
	{
		public static VertexDeclaration mDecl;

		/// <summary>
		/// Must run before any vertex buffer is built with mDecl; Fade calls it first for that
		/// reason.
		/// </summary>
		public static void InitVertexDeclaration(GraphicsDevice device)
		{
			VertexElement[] elements = new VertexElement[] {new VertexElement(0, VertexElementFormat.Vector2, VertexElementUsage.Position, 0)};
			mDecl = new VertexDeclaration(FadeVertex.VertexSize, elements);
		}
	}
}
