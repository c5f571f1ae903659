/*
 * Holds 3D float vectors with arithmetic, dot and cross products, length, normalizing,
 * interpolation and transformation by Matrix3x3 and Matrix4x4. Matrices act from the right, so a
 * vector times a matrix sums the matrix rows weighted by the vector's components. Conversion to
 * XNA's Vector3 is implicit, and the conversion back is explicit.
 */
namespace Vault
{
    /// <summary>
    /// 3D vector; Vault uses row vectors (v * M).
    /// </summary>
    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 operator +(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        }

        public static Vector3 operator -(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        }

        public static Vector3 operator -(Vector3 a)
        {
            return new Vector3(-a.x, -a.y, -a.z);
        }

        public static Vector3 operator *(Vector3 a, float b)
        {
            return new Vector3(a.x * b, a.y * b, a.z * b);
        }

        public static Vector3 operator *(float a, Vector3 b)
        {
            return b * a;
        }

        public static Vector3 operator /(Vector3 a, float b)
        {
            return new Vector3(a.x / b, a.y / b, a.z / b);
        }

        public static Vector3 operator *(Vector3 a, Matrix3x3 b)
        {
            // (1, 0, 0) times b gives b's first row, which matches the rows being the images of
            // the axes.
            return new Vector3(
                a.x * b.m11 + a.y * b.m21 + a.z * b.m31,
                a.x * b.m12 + a.y * b.m22 + a.z * b.m32,
                a.x * b.m13 + a.y * b.m23 + a.z * b.m33);
        }

        public static bool operator ==(Vector3 a, Vector3 b)
        {
            // Exact float comparison; the static Equals with an epsilon suits computed values.
            return a.x == b.x && a.y == b.y && a.z == b.z;
        }

        public static bool operator !=(Vector3 a, Vector3 b)
        {
            return !(a == b);
        }

        public float Dot(Vector3 b)
        {
            return x * b.x + y * b.y + z * b.z;
        }

        public static float Dot(Vector3 a, Vector3 b)
        {
            return a.Dot(b);
        }

        public Vector3 Cross(Vector3 b)
        {
            // Right-handed: (1, 0, 0) crossed with (0, 1, 0) is (0, 0, 1). Swapping the operands
            // flips the sign.
            return new Vector3(y * b.z - z * b.y, z * b.x - x * b.z, x * b.y - y * b.x);
        }

        public static Vector3 Cross(Vector3 a, Vector3 b)
        {
            return a.Cross(b);
        }

        /// <summary>
        /// Gives the same result as the instance Cross but writes it through out; a and b are only
        /// read.
        /// </summary>
        public static void Cross(ref Vector3 a, ref Vector3 b, out Vector3 result)
        {
            result = a.Cross(b);
        }

        public float NormSquared()
        {
            return Dot(this);
        }

        public float Norm()
        {
            return Math.Sqrt(NormSquared());
        }

        /// <summary>
        /// Returns the unit vector in this direction (this vector is left as it is).
        /// </summary>
        public Vector3 Normalize()
        {
            // A zero vector divides zero by a zero norm and gives NaN components.
            return this / Norm();
        }

        public static Vector3 Normalize(Vector3 a)
        {
            return a.Normalize();
        }

        public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
        {
            // t = 0 gives a, t = 1 gives b and t = 0.5 gives the midpoint. A t outside [0, 1]
            // extrapolates along the line.
            return a * (1.0f - t) + b * t;
        }

        /// <summary>
        /// Transforms the point a (w = 1) by the matrix m.
        /// </summary>
        public static Vector3 Transform(Vector3 a, Matrix4x4 m)
        {
            // Adds the fourth row as a translation but ignores the fourth column and never divides
            // by w, so it fits affine matrices. For a projection, use Vector4 * Matrix4x4 and then
            // divide by w.
            return new Vector3(
                a.x * m.m11 + a.y * m.m21 + a.z * m.m31 + m.m41,
                a.x * m.m12 + a.y * m.m22 + a.z * m.m32 + m.m42,
                a.x * m.m13 + a.y * m.m23 + a.z * m.m33 + m.m43);
        }

        /// <summary>
        /// Transforms the direction a (w = 0) by the matrix m.
        /// </summary>
        public static Vector3 TransformNormal(Vector3 a, Matrix4x4 m)
        {
            // Leaves out the fourth row, so translation has no effect: (1, 0, 0) through
            // Translation(5, 0, 0) stays (1, 0, 0).
            return new Vector3(
                a.x * m.m11 + a.y * m.m21 + a.z * m.m31,
                a.x * m.m12 + a.y * m.m22 + a.z * m.m32,
                a.x * m.m13 + a.y * m.m23 + a.z * m.m33);
        }

        public static bool Equals(Vector3 a, Vector3 b, float epsilon)
        {
            // Each component may differ by up to epsilon; the bound is inclusive.
            return Math.Abs(a.x - b.x) <= epsilon && Math.Abs(a.y - b.y) <= epsilon && Math.Abs(a.z - b.z) <= epsilon;
        }

        public static implicit operator Microsoft.Xna.Framework.Vector3(Vector3 a)
        {
            // Implicit, so a Vector3 can go straight into XNA calls.
            return new Microsoft.Xna.Framework.Vector3(a.x, a.y, a.z);
        }

        public static explicit operator Vector3(Microsoft.Xna.Framework.Vector3 a)
        {
            return new Vector3(a.X, a.Y, a.Z);
        }

        public override string ToString()
        {
            return "(" + x + ", " + y + ", " + z + ")";
        }

        public override bool Equals(object obj)
        {
            return obj is Vector3 && this == (Vector3)obj;
        }

        public override int GetHashCode()
        {
            return 0;
        }
    }
}
