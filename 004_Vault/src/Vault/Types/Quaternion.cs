namespace Vault
{
    /// <summary>
    /// Rotation quaternion w + xi + yj + zk.
    /// </summary>
    public struct Quaternion
    {
        public float w;
        public float x;
        public float y;
        public float z;

        public Quaternion(float x, float y, float z, float w)
        {
            this.w = w;
            this.x = x;
            this.y = y;
            this.z = z;
        }

        /// <summary>
        /// The rotation matrix (for row vectors) of this unit quaternion.
        /// </summary>
        public Matrix3x3 ToMatrix()
        {
            return new Matrix3x3(
                1 - 2 * (y * y + z * z), 2 * (x * y + z * w), 2 * (x * z - y * w),
                2 * (x * y - z * w), 1 - 2 * (x * x + z * z), 2 * (y * z + x * w),
                2 * (x * z + y * w), 2 * (y * z - x * w), 1 - 2 * (x * x + y * y));
        }

        /// <summary>
        /// Spherical linear interpolation from a (t = 0) to b (t = 1) along the shorter arc.
        /// </summary>
        public static Quaternion Slerp(Quaternion a, Quaternion b, float t)
        {
            float cos = a.w * b.w + a.x * b.x + a.y * b.y + a.z * b.z;
            float sign = 1;
            if (cos < 0)
            {
                cos = -cos;
                sign = -1;
            }

            float s0 = 1 - t, s1 = t;
            if (cos < 0.9999f)
            {
                float angle = Math.Acos(cos);
                float sin = Math.Sin(angle);
                s0 = Math.Sin((1 - t) * angle) / sin;
                s1 = Math.Sin(t * angle) / sin;
            }
            s1 *= sign;

            return new Quaternion(s0 * a.x + s1 * b.x, s0 * a.y + s1 * b.y, s0 * a.z + s1 * b.z, s0 * a.w + s1 * b.w);
        }

        public override string ToString()
        {
            return "(" + w + ", " + x + ", " + y + ", " + z + ")";
        }
    }
}
