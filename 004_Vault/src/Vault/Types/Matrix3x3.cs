/*
 * Holds 3x3 float matrices for rotating and scaling row vectors, with products, transpose, inverse
 * and comparison. Vector3 * Matrix3x3 in Vector3 applies a matrix. Rotation builds one from an
 * axis and an angle by way of AxisAngle and Quaternion. Products compose left to right, so v * (a
 * * b) applies a first and then b.
 */
namespace Vault
{
    /// <summary>
    /// 3x3 matrix for row vectors (v * M): the rows are the images of the x, y and z axes.
    /// </summary>
    public struct Matrix3x3
    {
        /// <summary>
        /// Field mij is row i, column j. The constructor and Row(i) take the fields in this row
        /// order.
        /// </summary>
        public float m11, m12, m13;
        public float m21, m22, m23;
        public float m31, m32, m33;

        public Matrix3x3(
            float m11, float m12, float m13,
            float m21, float m22, float m23,
            float m31, float m32, float m33)
        {
            this.m11 = m11; this.m12 = m12; this.m13 = m13;
            this.m21 = m21; this.m22 = m22; this.m23 = m23;
            this.m31 = m31; this.m32 = m32; this.m33 = m33;
        }

        /// <summary>
        /// Entry ij is row i of a dotted with column j of b. For a rotation a and a scaling b, the
        /// product rotates first and scales second.
        /// </summary>
        public static Matrix3x3 operator *(Matrix3x3 a, Matrix3x3 b)
        {
            return new Matrix3x3(
                a.m11 * b.m11 + a.m12 * b.m21 + a.m13 * b.m31, a.m11 * b.m12 + a.m12 * b.m22 + a.m13 * b.m32, a.m11 * b.m13 + a.m12 * b.m23 + a.m13 * b.m33,
                a.m21 * b.m11 + a.m22 * b.m21 + a.m23 * b.m31, a.m21 * b.m12 + a.m22 * b.m22 + a.m23 * b.m32, a.m21 * b.m13 + a.m22 * b.m23 + a.m23 * b.m33,
                a.m31 * b.m11 + a.m32 * b.m21 + a.m33 * b.m31, a.m31 * b.m12 + a.m32 * b.m22 + a.m33 * b.m32, a.m31 * b.m13 + a.m32 * b.m23 + a.m33 * b.m33);
        }

        public static Matrix3x3 operator *(Matrix3x3 a, float b)
        {
            return new Matrix3x3(
                a.m11 * b, a.m12 * b, a.m13 * b,
                a.m21 * b, a.m22 * b, a.m23 * b,
                a.m31 * b, a.m32 * b, a.m33 * b);
        }

        public static Matrix3x3 operator *(float a, Matrix3x3 b)
        {
            return b * a;
        }

        /// <summary>
        /// Compares exact float values, so a matrix rebuilt by arithmetic may differ in its last
        /// digits; the static Equals with an epsilon allows for that.
        /// </summary>
        public static bool operator ==(Matrix3x3 a, Matrix3x3 b)
        {
            return a.m11 == b.m11 && a.m12 == b.m12 && a.m13 == b.m13 &&
                   a.m21 == b.m21 && a.m22 == b.m22 && a.m23 == b.m23 &&
                   a.m31 == b.m31 && a.m32 == b.m32 && a.m33 == b.m33;
        }

        public static bool operator !=(Matrix3x3 a, Matrix3x3 b)
        {
            return !(a == b);
        }

        public Matrix3x3 Transpose()
        {
            return new Matrix3x3(m11, m21, m31, m12, m22, m32, m13, m23, m33);
        }

        public Matrix3x3 Inverse()
        {
            // c11, c12 and c13 are the cofactors of the first row. Expanding along that row gives
            // the determinant, and the same cofactors fill the first column of the adjugate below.
            var c11 = m22 * m33 - m23 * m32;
            var c12 = m23 * m31 - m21 * m33;
            var c13 = m21 * m32 - m22 * m31;
            // Holds the reciprocal of the determinant, not the determinant itself. For diag(2, 4,
            // 5) the determinant is 2 * 20 = 40, and the result is diag(20, 10, 8) / 40 =
            // diag(0.5, 0.25, 0.2). A singular matrix divides by zero here, which gives infinite
            // or NaN entries instead of an exception.
            var determinant = 1 / (m11 * c11 + m12 * c12 + m13 * c13);
            return new Matrix3x3(
                c11, m13 * m32 - m12 * m33, m12 * m23 - m13 * m22,
                c12, m11 * m33 - m13 * m31, m13 * m21 - m11 * m23,
                c13, m12 * m31 - m11 * m32, m11 * m22 - m12 * m21) * determinant;
        }

        /// <summary>
        /// Rotation by angle (radians) about the axis (x, y, z), counter-clockwise looking down the axis.
        /// </summary>
        public static Matrix3x3 Rotation(float angle, float x, float y, float z)
        {
            // The axis is normalized first, so its length does not matter, but a zero axis divides
            // by zero.
            return new AxisAngle(new Vector3(x, y, z).Normalize(), angle).ToQuaternion().ToMatrix();
        }

        public static readonly Matrix3x3 Identity = new Matrix3x3(1, 0, 0, 0, 1, 0, 0, 0, 1);

        /// <summary>
        /// Compares row by row, using the per-component tolerance of Vector3.Equals.
        /// </summary>
        public static bool Equals(Matrix3x3 a, Matrix3x3 b, float epsilon)
        {
            return Vector3.Equals(a.Row(0), b.Row(0), epsilon) &&
                   Vector3.Equals(a.Row(1), b.Row(1), epsilon) &&
                   Vector3.Equals(a.Row(2), b.Row(2), epsilon);
        }

        public Vector3 Row(int i)
        {
            switch (i)
            {
                case 0: return new Vector3(m11, m12, m13);
                case 1: return new Vector3(m21, m22, m23);
                case 2: return new Vector3(m31, m32, m33);
            }
            // Any index other than 0, 1 or 2 gives the zero vector instead of throwing.
            return new Vector3();
        }

        public override string ToString()
        {
            return "[" + m11 + ", " + m12 + ", " + m13 + "\n" + m21 + ", " + m22 + ", " + m23 + "\n" + m31 + ", " + m32 + ", " + m33 + "]";
        }

        public override bool Equals(object obj)
        {
            // Null and boxed objects of other types give false.
            return obj is Matrix3x3 && this == (Matrix3x3)obj;
        }

        public override int GetHashCode()
        {
            return 0;
        }
    }
}
