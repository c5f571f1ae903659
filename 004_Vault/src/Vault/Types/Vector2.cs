/*
 * Holds 2D float vectors with arithmetic, dot and cross products, length, normalizing and a
 * quarter turn. == compares exactly, and the static Equals compares within a tolerance.
 * Conversions to and from XNA's Vector2 are explicit in both directions.
 */
namespace Vault
{
    /// <summary>
    /// 2D vector; Vault uses row vectors (v * M).
    /// </summary>
    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 operator +(Vector2 a, Vector2 b)
        {
            return new Vector2(a.x + b.x, a.y + b.y);
        }

        public static Vector2 operator -(Vector2 a, Vector2 b)
        {
            return new Vector2(a.x - b.x, a.y - b.y);
        }

        public static Vector2 operator -(Vector2 a)
        {
            return new Vector2(-a.x, -a.y);
        }

        public static Vector2 operator *(Vector2 a, float b)
        {
            return new Vector2(a.x * b, a.y * b);
        }

        public static Vector2 operator *(float a, Vector2 b)
        {
            return b * a;
        }

        public static Vector2 operator /(Vector2 a, float b)
        {
            return new Vector2(a.x / b, a.y / b);
        }

        public static bool operator ==(Vector2 a, Vector2 b)
        {
            // Exact float comparison; use the static Equals with an epsilon for computed values.
            return a.x == b.x && a.y == b.y;
        }

        public static bool operator !=(Vector2 a, Vector2 b)
        {
            return !(a == b);
        }

        public float Dot(Vector2 b)
        {
            return x * b.x + y * b.y;
        }

        /// <summary>
        /// The z component of the 3D cross product of this and b.
        /// </summary>
        public float Cross(Vector2 b)
        {
            // Positive when b lies counter-clockwise of this vector: (1, 0) crossed with (0, 1) is
            // 1, and with the operands swapped it is -1.
            return x * b.y - y * b.x;
        }

        public float NormSquared()
        {
            // Lets length comparisons skip the square root.
            return Dot(this);
        }

        public float Norm()
        {
            return Math.Sqrt(NormSquared());
        }

        /// <summary>
        /// Returns the unit vector in this direction (this vector is left as it is).
        /// </summary>
        public Vector2 Normalize()
        {
            // A zero vector divides zero by a zero norm and gives NaN components.
            return this / Norm();
        }

        /// <summary>
        /// This vector turned a quarter counter-clockwise.
        /// </summary>
        public Vector2 Perpendicular()
        {
            // (1, 0) becomes (0, 1), and (0, 1) becomes (-1, 0). The length is kept.
            return new Vector2(-y, x);
        }

        public static bool Equals(Vector2 a, Vector2 b, float epsilon)
        {
            // Each component may differ by up to epsilon; the bound is inclusive.
            return Math.Abs(a.x - b.x) <= epsilon && Math.Abs(a.y - b.y) <= epsilon;
        }

        public static explicit operator Microsoft.Xna.Framework.Vector2(Vector2 a)
        {
            return new Microsoft.Xna.Framework.Vector2(a.x, a.y);
        }

        public static explicit operator Vector2(Microsoft.Xna.Framework.Vector2 a)
        {
            return new Vector2(a.X, a.Y);
        }

        public override string ToString()
        {
            return "(" + x + ", " + y + ")";
        }

        public override bool Equals(object obj)
        {
            return obj is Vector2 && this == (Vector2)obj;
        }

        public override int GetHashCode()
        {
            return 0;
        }
    }
}
