/*
 * Debug hook for types that draw their bounds through a BoundsRenderer.
 */
using Microsoft.Xna.Framework;

namespace DalbeNo.Graphics
{
    // Debug
    internal interface DrawBounds
    {
        void DrawBounds(BoundsRenderer renderer);
    }
}
