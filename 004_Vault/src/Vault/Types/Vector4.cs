/*
 * Holds 4D float vectors and colours, with component indexing, arithmetic, dot product, length,
 * normalizing and the full product with Matrix4x4. The product keeps w, so it is the path for
 * projection. After multiplying by a Perspective or Frustum matrix, w holds the camera-space z.
 * Conversions to and from XNA's Vector4 are explicit in both directions.
 */
namespace Vault
{
    /// <summary>
    /// 4D vector (also colours: x, y, z, w = r, g, b, a).
    /// </summary>
    public struct Vector4
    {
        public float x;
        public float y;
        public float z;
        public float w;

        public Vector4(float x, float y, float z, float w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        /// <summary>
        /// Pass w = 1 for a point and w = 0 for a direction, so that the matrix product adds or
        /// skips the translation row.
        /// </summary>
        public Vector4(Vector3 xyz, float w)
        {
            x = xyz.x;
            y = xyz.y;
            z = xyz.z;
            this.w = w;
        }

        /// <summary>
        /// Indices 0 to 3 select x, y, z and w. Any other index throws IndexOutOfRangeException, on
        /// both get and set.
        /// </summary>
        public float this[int index]
        {
            get
            {
                switch (index)
                {
                    case 0: return x;
                    case 1: return y;
                    case 2: return z;
                    case 3: return w;
                }
                throw new System.IndexOutOfRangeException();
            }
            set
            {
                switch (index)
                {
                    case 0: x = value; break;
                    case 1: y = value; break;
                    case 2: z = value; break;
                    case 3: w = value; break;
                    default: throw new System.IndexOutOfRangeException();
                }
            }
        }

        public static Vector4 operator +(Vector4 a, Vector4 b)
        {
            return new Vector4(a.x + b.x, a.y + b.y, a.z + b.z, a.w + b.w);
        }

        public static Vector4 operator -(Vector4 a, Vector4 b)
        {
            return new Vector4(a.x - b.x, a.y - b.y, a.z - b.z, a.w - b.w);
        }

        public static Vector4 operator *(Vector4 a, float b)
        {
            return new Vector4(a.x * b, a.y * b, a.z * b, a.w * b);
        }

        public static Vector4 operator *(float a, Vector4 b)
        {
            return b * a;
        }

        public static Vector4 operator /(Vector4 a, float b)
        {
            return new Vector4(a.x / b, a.y / b, a.z / b, a.w / b);
        }

        public static Vector4 operator *(Vector4 a, Matrix4x4 b)
        {
            // Unlike Vector3.Transform, this uses the fourth column, so w is computed. With a
            // Perspective matrix, a point (x, y, z, 1) gets w = z, and dividing by it puts depth
            // in [0, 1] between the near and far planes.
            return new Vector4(
                a.x * b.m11 + a.y * b.m21 + a.z * b.m31 + a.w * b.m41,
                a.x * b.m12 + a.y * b.m22 + a.z * b.m32 + a.w * b.m42,
                a.x * b.m13 + a.y * b.m23 + a.z * b.m33 + a.w * b.m43,
                a.x * b.m14 + a.y * b.m24 + a.z * b.m34 + a.w * b.m44);
        }

        public float Dot(Vector4 b)
        {
            return x * b.x + y * b.y + z * b.z + w * b.w;
        }

        public float Norm()
        {
            // Includes w, so for a colour the alpha counts toward the length.
            return Math.Sqrt(Dot(this));
        }

        /// <summary>
        /// Returns the unit vector in this direction (this vector is left as it is).
        /// </summary>
        public Vector4 Normalize()
        {
            // A zero vector divides zero by a zero norm and gives NaN components.
            return this / Norm();
        }

        public static bool operator ==(Vector4 a, Vector4 b)
        {
            // Exact float comparison of all four components, including w.
            return a.x == b.x && a.y == b.y && a.z == b.z && a.w == b.w;
        }

        public static bool operator !=(Vector4 a, Vector4 b)
        {
            return !(a == b);
        }

        public static explicit operator Microsoft.Xna.Framework.Vector4(Vector4 a)
        {
            return new Microsoft.Xna.Framework.Vector4(a.x, a.y, a.z, a.w);
        }

        public static explicit operator Vector4(Microsoft.Xna.Framework.Vector4 a)
        {
            return new Vector4(a.X, a.Y, a.Z, a.W);
        }

        public override string ToString()
        {
            return "(" + x + ", " + y + ", " + z + ", " + w + ")";
        }

        public override bool Equals(object obj)
        {
            return obj is Vector4 && this == (Vector4)obj;
        }

        public override int GetHashCode()
        {
            return 0;
        }
    }
}
