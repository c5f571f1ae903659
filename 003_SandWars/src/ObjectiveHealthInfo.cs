/*
 * Holds where and how large an objective's health display is drawn, as a 3D position and a 2D
 * size.
 */
using Vault;
using DalbeNo.Graphics;

namespace SandWars
{
    public class ObjectiveHealthInfo
    {
        public ObjectiveHealthInfo ()
        {
            // The default sits at x = -1000 with zero size.
            Position = new Vector3(-1000.0f, 0.0f, 0.0f);
            Size = new Vector2(0, 0);
        }
        public ObjectiveHealthInfo (Vector3 drawPosition, Vector2 addSize)
        {
            Position = drawPosition;
            Size = addSize;
        }

        public Vector3 Position
        {
            get;
            set;
        }

        public Vector2 Size
        {
            get;
            set;
        }
    }
}
