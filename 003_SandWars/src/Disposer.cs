/*
 * Null-guarded disposal helpers for graphics resources. Each overload calls Dispose on a buffer,
 * vertex declaration or texture only when it is not null, so passing null does nothing. The four
 * overloads have the same body and differ only in parameter type.
 */
#region Using Statements
using Microsoft.Xna.Framework.Graphics;
#endregion

namespace SandWars
{
    public static class Disposer
    {
        public static void Dispose(IndexBuffer iBuffer)
        {
            if (iBuffer != null)
            {
                iBuffer.Dispose();
                iBuffer = null;
            }
        }

        public static void Dispose(VertexBuffer vBuffer)
        {
            if (vBuffer != null)
            {
                vBuffer.Dispose();
                vBuffer = null;
            }
        }

        public static void Dispose(VertexDeclaration vDecl)
        {
            if (vDecl != null)
            {
                vDecl.Dispose();
                vDecl = null;
            }
        }

        public static void Dispose(Texture2D texture)
        {
            if (texture != null)
            {
                texture.Dispose();
                texture = null;
            }
        }
    }
}
