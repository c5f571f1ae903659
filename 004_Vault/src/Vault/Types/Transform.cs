namespace Vault
{
    /// <summary>
    /// Transformation of 3D space in terms of translation, rotation, scale and skew.
    /// </summary>
    public struct Transform
    {
        /// <summary>
        /// The position of the transform in 3D space relative to the origin of the parent.
        /// </summary>
        public Vector3 Position;

        /// <summary>
        /// The orientation of the transform in 3D space relative to the origin of the parent.
        /// </summary>
        public Matrix3x3 Orientation;

        /// <summary>
        /// Constructs a transform at the given position.
        /// </summary>
        /// <param name="position">The position of the transform in 3D space relative to the origin of the parent.</param>
        public Transform(Vector3 position)
        {
            Position = position;
            // Identity orientation, so this transform only translates.
            Orientation = Matrix3x3.Identity;
        }

        /// <summary>
        /// Constructs a transform at the given orientation.
        /// </summary>
        /// <param name="orientation">The orientation of the transform in 3D space relative to the origin of the parent.</param>
        public Transform(Matrix3x3 orientation)
        {
            Position = new Vector3(0, 0, 0);
            Orientation = orientation;
        }

        /// <summary>
        /// Constructs a transform at the given position and orientation.
        /// </summary>
        /// <param name="orientation">The orientation of the transform in 3D space relative to the origin of the parent.</param>
        /// <param name="position">The position of the transform in 3D space relative to the origin of the parent.</param>
        public Transform(Matrix3x3 orientation, Vector3 position)
        {
            Orientation = orientation;
            Position = position;
        }

        /// <summary>
        /// Copy constructor.
        /// </summary>
        public Transform(Transform transform)
        {
            Position = transform.Position;
            Orientation = transform.Orientation;
        }

        /// <summary>
        /// Translates the transform in world space.
        /// </summary>
        /// <param name="translation">The amount to translate.</param>
        public void Translate(Vector3 translation)
        {
            Position += translation;
        }

        /// <summary>
        /// Translates the transform in local space.
        /// </summary>
        /// <param name="translation">The amount to translate.</param>
        public void TranslateLocal(Vector3 translation)
        {
            // Rotates the offset into the transform's own axes (row-vector convention) before
            // adding it.
            Position += translation * Orientation;
        }

        /// <summary>
        /// Translates the transform in world space.
        /// </summary>
        /// <param name="x">The amount to translate in the x direction.</param>
        /// <param name="y">The amount to translate in the y direction.</param>
        /// <param name="z">The amount to translate in the z direction.</param>
        public void Translate(float x, float y, float z)
        {
            Translate(new Vector3(x, y, z));
        }

        /// <summary>
        /// Translates the transform in local space.
        /// </summary>
        /// <param name="x">The amount to translate in the x direction.</param>
        /// <param name="y">The amount to translate in the y direction.</param>
        /// <param name="z">The amount to translate in the z direction.</param>
        public void TranslateLocal(float x, float y, float z)
        {
            TranslateLocal(new Vector3(x, y, z));
        }

        /// <summary>
        /// Rotates the transform in world space.
        /// </summary>
        /// <param name="rotation">Rotation matrix to be multiplied.</param>
        public void Rotate(Matrix3x3 rotation)
        {
            // Rotates about the world origin, so the position moves too, not just the orientation.
            Position *= rotation;
            Orientation *= rotation;
        }

        /// <summary>
        /// Rotates the transform in local space.
        /// </summary>
        /// <param name="rotation">Rotation matrix to be multiplied.</param>
        public void RotateLocal(Matrix3x3 rotation)
        {
            // Pre-multiplying applies the rotation in the transform's local frame. The position
            // stays put.
            Orientation = rotation * Orientation;
        }

        /// <summary>
        /// Rotates the transform in world space.
        /// </summary>
        /// <param name="angle">Angle of rotation.</param>
        /// <param name="axis">Axis of rotation.</param>
        public void Rotate(float angle, Vector3 axis)
        {
            // AxisAngle takes the axis first and the angle second, the reverse of this method's
            // order.
            Rotate(new AxisAngle(axis, angle).ToQuaternion().ToMatrix());
        }

        /// <summary>
        /// Rotates the transform in local space.
        /// </summary>
        /// <param name="angle">Angle of rotation.</param>
        /// <param name="axis">Axis of rotation.</param>
        public void RotateLocal(float angle, Vector3 axis)
        {
            RotateLocal(new AxisAngle(axis, angle).ToQuaternion().ToMatrix());
        }

        /// <summary>
        /// Rotates the transform in world space.
        /// </summary>
        /// <param name="angle">Angle of rotation in radians.</param>
        /// <param name="x">x component of axis of rotation.</param>
        /// <param name="y">y component of axis of rotation.</param>
        /// <param name="z">z component of axis of rotation.</param>
        public void Rotate(float angle, float x, float y, float z)
        {
            Rotate(angle, new Vector3(x, y, z));
        }

        /// <summary>
        /// Rotates the transform in local space.
        /// </summary>
        /// <param name="angle">Angle of rotation in radians.</param>
        /// <param name="x">x component of axis of rotation.</param>
        /// <param name="y">y component of axis of rotation.</param>
        /// <param name="z">z component of axis of rotation.</param>
        public void RotateLocal(float angle, float x, float y, float z)
        {
            RotateLocal(angle, new Vector3(x, y, z));
        }

        /// <summary>
        /// Multiplies this transform with the given transform.
        /// </summary>
        /// <param name="transform">Transform to be multiplied.</param>
        public void Multiply(Transform transform)
        {
            // Rotation comes before translation, so the result maps v to (v·O₁ + P₁)·O₂ + P₂: this
            // transform first, then the given one.
            Rotate(transform.Orientation);
            Translate(transform.Position);
        }

        /// <summary>
        /// Multiplies the transform with a vector.
        /// </summary>
        /// <param name="x">The vector to be multiplied.</param>
        public Vector3 Multiply(Vector3 x)
        {
            // Rotates first, then translates, matching the row-vector convention.
            return x * Orientation + Position;
        }

        /// <summary>
        /// Inverts the transform.
        /// </summary>
        public void Invert()
        {
            // Transposing inverts only an orthonormal orientation. Position must use the
            // already-transposed orientation, giving P' = -P·Oᵀ, which is the inverse of v·O + P.
            Orientation = Orientation.Transpose();
            Position = -Position * Orientation;
        }

        /// <summary>
        /// Convert to a column major matrix for use with OpenGL.
        /// </summary>
        /// <returns>This transform represented as a 4x4 column-major matrix.</returns>
        public Matrix4x4 ToMatrix()
        {
            // Left unassigned, so C# requires every field to be set below. A field added to
            // Matrix4x4 must be assigned here too.
            Matrix4x4 matrix;

            matrix.m11 = Orientation.m11;
            matrix.m12 = Orientation.m12;
            matrix.m13 = Orientation.m13;
            matrix.m14 = 0;

            matrix.m21 = Orientation.m21;
            matrix.m22 = Orientation.m22;
            matrix.m23 = Orientation.m23;
            matrix.m24 = 0;

            matrix.m31 = Orientation.m31;
            matrix.m32 = Orientation.m32;
            matrix.m33 = Orientation.m33;
            matrix.m34 = 0;

            // With row vectors the translation goes in the fourth row. In memory that matches a
            // column-major matrix for column vectors.
            matrix.m41 = Position.x;
            matrix.m42 = Position.y;
            matrix.m43 = Position.z;
            matrix.m44 = 1;

            return matrix;
        }

        /// <summary>
        /// Make a LookAt transform.
        /// </summary>
        public static Transform LookAt(Vector3 eye, Vector3 target, Vector3 up)
        {
            // new Transform() starts with an all-zero orientation, but all nine entries are
            // overwritten below. Forward becomes the third row, right the first, and the
            // recomputed up the second.
            var result = new Transform();
            var x = (target - eye).Normalize();
            // up must not be parallel to target - eye, and eye must differ from target, or this
            // cross product is zero.
            var rt = up.Cross(x).Normalize();
            up = x.Cross(rt).Normalize();

            result.Orientation.m11 = rt.x;
            result.Orientation.m12 = rt.y;
            result.Orientation.m13 = rt.z;

            result.Orientation.m21 = up.x;
            result.Orientation.m22 = up.y;
            result.Orientation.m23 = up.z;

            result.Orientation.m31 = x.x;
            result.Orientation.m32 = x.y;
            result.Orientation.m33 = x.z;

            result.Position = eye;
            return result;
        }

        /// <summary>
        /// Equality comparison.
        /// </summary>
        public static bool operator ==(Transform a, Transform b)
        {
            // Compares exactly. Use the epsilon overload after any arithmetic.
            return a.Position == b.Position && a.Orientation == b.Orientation;
        }

        /// <summary>
        /// Identity transform
        /// </summary>
        public static readonly Transform Identity = new Transform(Matrix3x3.Identity, new Vector3(0, 0, 0));

        /// <summary>
        /// Inequality comparison.
        /// </summary>
        public static bool operator !=(Transform a, Transform b)
        {
            return !(a == b);
        }

        /// <summary>
        /// Fuzzy equality comparison.
        /// </summary>
        public static bool Equals(Transform a, Transform b, float epsilon)
        {
            return Vector3.Equals(a.Position, b.Position, epsilon) && Matrix3x3.Equals(a.Orientation, b.Orientation, epsilon);
        }

        public override bool Equals(object obj)
        {
            return obj is Transform && this == (Transform)obj;
        }

        public override int GetHashCode()
        {
            // A constant hash stays consistent with the exact equality but gives every transform
            // the same bucket.
            return 0;
        }
    }
}
