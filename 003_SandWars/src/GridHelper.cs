/*
 * Reads the position and radius of a collision shape, returning real values only for circles; any
 * other shape type yields a zero vector or a zero radius.
 */
using Vault;
using System;
using static DalbeNo.Collide;

namespace SandWars
{
    public class GridHelper
    {
        public GridHelper()
        { }

        public static Vector2 GetPosition(Shape shape)
        {
            if (shape.Type() == ShapeType.Circle)
            {
                return ((Circle)shape).position;
            }
            return new Vector2(0, 0);
        }

        public static float GetRadius(Shape shape)
        {
            if (shape.Type() == ShapeType.Circle)
            {
                return ((Circle)shape).radius;
            }
            return 0;
        }
    }
}
