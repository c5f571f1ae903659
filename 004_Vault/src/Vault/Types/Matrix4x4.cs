/*
 * Holds 4x4 float matrices for row vectors and builds rotation, translation, scaling, camera and
 * projection matrices. Multiplication, equality and inversion convert to XNA's Matrix, whose
 * fields map one to one, and then convert the result back. Rotation and Translation go through
 * Transform, and LookAt returns Transform.LookAt as a matrix. Projection matrices put the
 * camera-space z into w. After Vector4 * Matrix4x4, the caller divides x, y and z by w, which
 * gives a depth of 0 at near and 1 at far.
 */
using XnaMatrix = Microsoft.Xna.Framework.Matrix;

namespace Vault
{
    /// <summary>
    /// 4x4 matrix for row vectors (v * M), translation in m41..m43, as XNA's Matrix (M11 = m11 ...).
    /// Projections are left-handed and map depth to [0, 1], the camera looking down its +z axis (see Transform.LookAt).
    /// </summary>
    public struct Matrix4x4
    {
        /// <summary>
        /// Row i, column j. The fourth row holds the translation, and the fourth column feeds the w
        /// of the result.
        /// </summary>
        public float m11, m12, m13, m14;
        public float m21, m22, m23, m24;
        public float m31, m32, m33, m34;
        public float m41, m42, m43, m44;

        public Matrix4x4(
            float m11, float m12, float m13, float m14,
            float m21, float m22, float m23, float m24,
            float m31, float m32, float m33, float m34,
            float m41, float m42, float m43, float m44)
        {
            this.m11 = m11; this.m12 = m12; this.m13 = m13; this.m14 = m14;
            this.m21 = m21; this.m22 = m22; this.m23 = m23; this.m24 = m24;
            this.m31 = m31; this.m32 = m32; this.m33 = m33; this.m34 = m34;
            this.m41 = m41; this.m42 = m42; this.m43 = m43; this.m44 = m44;
        }

        public static Matrix4x4 operator *(Matrix4x4 a, Matrix4x4 b)
        {
            // Composition reads left to right, so a * b applies a first and then b.
            return (Matrix4x4)((XnaMatrix)a * (XnaMatrix)b);
        }

        public static bool operator ==(Matrix4x4 a, Matrix4x4 b)
        {
            return (XnaMatrix)a == (XnaMatrix)b;
        }

        public static bool operator !=(Matrix4x4 a, Matrix4x4 b)
        {
            return !(a == b);
        }

        public Matrix4x4 Inverse()
        {
            return (Matrix4x4)XnaMatrix.Invert((XnaMatrix)this);
        }

        public Matrix4x4 Transpose()
        {
            // Swaps rows and columns. For a pure rotation with no translation this is also the
            // inverse.
            return new Matrix4x4(m11, m21, m31, m41, m12, m22, m32, m42, m13, m23, m33, m43, m14, m24, m34, m44);
        }

        public static readonly Matrix4x4 Identity = new Matrix4x4(1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1);

        /// <summary>
        /// Rotation by angle (radians) about the axis (x, y, z), counter-clockwise looking down the axis.
        /// </summary>
        public static Matrix4x4 Rotation(float angle, float x, float y, float z)
        {
            return new Transform(Matrix3x3.Rotation(angle, x, y, z)).ToMatrix();
        }

        public static Matrix4x4 Translation(float x, float y, float z)
        {
            return Translation(new Vector3(x, y, z));
        }

        public static Matrix4x4 Translation(Vector3 translation)
        {
            return new Transform(translation).ToMatrix();
        }

        public static Matrix4x4 Scaling(float x, float y, float z)
        {
            // Scales x, y and z about the origin; w stays 1.
            return new Matrix4x4(x, 0, 0, 0, 0, y, 0, 0, 0, 0, z, 0, 0, 0, 0, 1);
        }

        public static Matrix4x4 Scaling(Vector3 scale)
        {
            return Scaling(scale.x, scale.y, scale.z);
        }

        /// <summary>
        /// The world matrix of a camera at eye looking at target (its inverse is the view matrix).
        /// </summary>
        public static Matrix4x4 LookAt(Vector3 eye, Vector3 target, Vector3 up)
        {
            return Transform.LookAt(eye, target, up).ToMatrix();
        }

        /// <param name="fieldOfView">Vertical field of view in radians.</param>
        public static Matrix4x4 Perspective(float fieldOfView, float aspect, float near, float far)
        {
            // top is half the height of the near plane. With a field of view of 90 degrees, near 1
            // and aspect 16/9, top is 1 and the sides lie at about plus and minus 1.78.
            float top = near * Math.Tan(fieldOfView / 2);
            return Frustum(-top * aspect, top * aspect, -top, top, near, far);
        }

        public static Matrix4x4 Frustum(float left, float right, float bottom, float top, float near, float far)
        {
            // After dividing by w = z, a point at z = near gets depth 0 and a point at z = far
            // gets depth 1. With near 1 and far 101, m33 = 1.01 and m43 = -1.01, so z = 101 gives
            // (102.01 - 1.01) / 101 = 1. The first two entries of the third row shift an
            // off-centre frustum so that its left and right edges land at -1 and 1.
            return new Matrix4x4(
                2 * near / (right - left), 0, 0, 0,
                0, 2 * near / (top - bottom), 0, 0,
                (left + right) / (left - right), (bottom + top) / (bottom - top), far / (far - near), 1,
                0, 0, near * far / (near - far), 0);
        }

        public static Matrix4x4 Orthographic(float left, float right, float bottom, float top, float near, float far)
        {
            // Depth becomes (z - near) / (far - near), and x becomes (2x - left - right) / (right
            // - left), so left maps to -1 and right to 1. The fourth column keeps w at 1, so no
            // divide is needed.
            return new Matrix4x4(
                2 / (right - left), 0, 0, 0,
                0, 2 / (top - bottom), 0, 0,
                0, 0, 1 / (far - near), 0,
                (left + right) / (left - right), (bottom + top) / (bottom - top), near / (near - far), 1);
        }

        /// <summary>
        /// Implicit, so a Matrix4x4 can be passed straight to XNA calls; the conversion back below
        /// is explicit.
        /// </summary>
        public static implicit operator XnaMatrix(Matrix4x4 m)
        {
            return new XnaMatrix(
                m.m11, m.m12, m.m13, m.m14,
                m.m21, m.m22, m.m23, m.m24,
                m.m31, m.m32, m.m33, m.m34,
                m.m41, m.m42, m.m43, m.m44);
        }

        public static explicit operator Matrix4x4(XnaMatrix m)
        {
            return new Matrix4x4(
                m.M11, m.M12, m.M13, m.M14,
                m.M21, m.M22, m.M23, m.M24,
                m.M31, m.M32, m.M33, m.M34,
                m.M41, m.M42, m.M43, m.M44);
        }

        public override string ToString()
        {
            // Prints one row per line.
            return "[" + m11 + ", " + m12 + ", " + m13 + ", " + m14 + "\n" + m21 + ", " + m22 + ", " + m23 + ", " + m24 + "\n" +
                   m31 + ", " + m32 + ", " + m33 + ", " + m34 + "\n" + m41 + ", " + m42 + ", " + m43 + ", " + m44 + "]";
        }

        public override bool Equals(object obj)
        {
            return obj is Matrix4x4 && this == (Matrix4x4)obj;
        }

        public override int GetHashCode()
        {
            return 0;
        }
    }
}
