/*
 * Represents a 2x2 float matrix stored as the four fields m11 to m22, row first. Vectors multiply
 * as rows on the left, so v * M combines v with M's columns, and a product A * B applies A first
 * and then B to a row vector. The == operator compares elements exactly, while the three-argument
 * Equals allows a tolerance.
 */
namespace Vault
{
    public struct Matrix2x2
    {
        public float m11;
        public float m12;
        public float m21;
        public float m22;
        public Matrix2x2(float m11, float m12, float m21, float m22)
        {
            this.m11 = m11;
            this.m12 = m12;
            this.m21 = m21;
            this.m22 = m22;
        }

        public static Matrix2x2 operator +(Matrix2x2 a, Matrix2x2 b)
        {
            return new Matrix2x2(a.m11 + b.m11, a.m12 + b.m12, a.m21 + b.m21, a.m22 + b.m22);
        }

        public static Matrix2x2 operator *(Matrix2x2 a, Matrix2x2 b)
        {
            // Computes the row-by-column product. It does not commute, so A * B and B * A differ
            // in general.
            return new Matrix2x2(
                a.m11 * b.m11 + a.m12 * b.m21, a.m11 * b.m12 + a.m12 * b.m22,
                a.m21 * b.m11 + a.m22 * b.m21, a.m21 * b.m12 + a.m22 * b.m22);
        }

        public static Matrix2x2 operator *(Matrix2x2 a, float b)
        {
            return new Matrix2x2(a.m11 * b, a.m12 * b, a.m21 * b, a.m22 * b);
        }

        public static Matrix2x2 operator *(float a, Matrix2x2 b)
        {
            return b * a;
        }

        public static Matrix2x2 operator /(Matrix2x2 a, float b)
        {
            // Multiplies by the reciprocal, so b = 0 gives infinite or NaN elements rather than an
            // exception.
            return a * (1 / b);
        }

        /// <summary>
        /// Treats the vector as a row, so x = a.x*m11 + a.y*m21. With Rotation(pi / 2), (1, 0) maps
        /// to (0, 1).
        /// </summary>
        public static Vector2 operator *(Vector2 a, Matrix2x2 b)
        {
            return new Vector2(
                a.x * b.m11 + a.y * b.m21, 
                a.x * b.m12 + a.y * b.m22);
        }

        public static bool operator ==(Matrix2x2 a, Matrix2x2 b)
        {
            return (a.m11 == b.m11 && a.m12 == b.m12 && a.m21 == b.m21 && a.m22 == b.m22);
        }

        public static bool operator !=(Matrix2x2 a, Matrix2x2 b)
        {
            return !(a == b);
        }

        public Matrix2x2 Inverse()
        {
            // This holds the reciprocal of the determinant, not the determinant itself. A singular
            // matrix divides by zero and yields infinite or NaN results. For (2, 0, 0, 4) the
            // value is 1 / 8, and the inverse is (0.5, 0, 0, 0.25).
            var determinant = 1 / (m11 * m22 - m21 * m12);
            return new Matrix2x2(m22, -m12, -m21, m11) * determinant;
        }

        public Matrix2x2 Transpose()
        {
            return new Matrix2x2(m11, m21, m12, m22);
        }

        public static Matrix2x2 Rotation(float angle)
        {
            // The layout suits row vectors, so positive angles turn (1, 0) toward (0, 1).
            return new Matrix2x2(Math.Cos(angle), Math.Sin(angle), -Math.Sin(angle), Math.Cos(angle));
        }

        public static readonly Matrix2x2 Identity = new Matrix2x2(1, 0, 0, 1);

        public static bool Equals(Matrix2x2 a, Matrix2x2 b, float epsilon)
        {
            // Passes when every element differs by at most epsilon, so an epsilon of 0 behaves
            // like ==.
            return (Math.Abs(a.m11 - b.m11) <= epsilon && 
                    Math.Abs(a.m12 - b.m12) <= epsilon && 
                    Math.Abs(a.m21 - b.m21) <= epsilon && 
                    Math.Abs(a.m22 - b.m22) <= epsilon);
        }

        public Vector2 Column(int i)
        {
            switch (i)
            {
                case 0: return new Vector2(m11, m21);
                case 1: return new Vector2(m12, m22);
            }
            // Any index other than 0 or 1 returns the zero vector instead of failing.
            return new Vector2();
        }

        public Vector2 Row(int i)
        {
            switch (i)
            {
                case 0: return new Vector2(m11, m12);
                case 1: return new Vector2(m21, m22);
            }
            // As with Column, an index other than 0 or 1 gives the zero vector.
            return new Vector2();
        }

        public override string ToString()
        {
            // Prints the two rows on separate lines, so Identity gives "[1, 0", then a newline,
            // then "0, 1]".
            return "[" + m11 + ", " + m12 + "\n" + m21 + ", " + m22 + "]";
        }

        public override bool Equals(object obj)
        {
            return obj is Matrix2x2 && this == (Matrix2x2)obj;
        }

        public override int GetHashCode()
        {
            // A constant hash is consistent with Equals, since equal matrices always share it.
            return 0;
        }
    }
}
