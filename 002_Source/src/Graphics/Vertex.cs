/*
 * Contract for vertex structs: a position for bounds, a byte stride and the matching element
 * layout.
 */
using Microsoft.Xna.Framework.Graphics;

namespace DalbeNo.Graphics
{
    public interface Vertex
    {
        Vault.Vector3 Position();
        int Size();
        VertexElement[] Elements();
    }
}
