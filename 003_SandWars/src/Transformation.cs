/*
 * 2D transforms in the x–z plane that use a heading and a side vector as the basis, with y passed
 * through unchanged. TransformVector2D does the work: the first two matrix rows are the basis, and
 * m31/m32 are added as x and z offsets. Rotation builds that basis from the heading and side
 * vectors, and PointToWorldSpace adds a translation to it. PointToLocalSpace builds the inverse
 * directly, and Vec3DRotateAroundOrigin rotates about the y axis.
 */
using Vault;

namespace SandWars
{
	public static class Transformation
	{
        /// <summary>
        /// The transposed basis plus negated projections map world to local. For heading (1,0,0),
        /// side (0,0,1), position (5,0,2) and point (6,0,2): tx = -5 and ty = -2, giving (1, 0, 0),
        /// one unit ahead.
        /// </summary>
        public static Vector3 PointToLocalSpace(Vector3 point,
            Vector3 agentHeading,
            Vector3 agentSide,
            Vector3 agentPosition)
        {
            Matrix3x3 transform = Matrix3x3.Identity;

            // Dot uses all three components, so a nonzero y in the position or the basis changes
            // the offset.
            float tx = -agentPosition.Dot(agentHeading);
            float ty = -agentPosition.Dot(agentSide);

            transform.m11 = agentHeading.x;
            transform.m12 = agentSide.x;

            transform.m21 = agentHeading.z;
            transform.m22 = agentSide.z;

            transform.m31 = tx;
            transform.m32 = ty;

            return TransformVector2D(transform, point);
        }

        /// <summary>
        /// A direction has no translation, so only the rotation is applied.
        /// </summary>
        public static Vector3 VectorToWorldSpace(Vector3 vector,
                                   Vector3 heading,
                                   Vector3 side)
        {
            Matrix3x3 transform = Rotation(heading, side);

            return TransformVector2D(transform, vector);
        }
        /// <summary>
        /// Compute PointToWorldSpace
        /// </summary>
        /// <param name="point"></param>
        /// <param name="heading"></param>
        /// <param name="side"></param>
        /// <param name="position"></param>
        /// <returns></returns>
        public static Vector3 PointToWorldSpace(Vector3 point,
                                   Vector3 heading,
                                   Vector3 side,
                                   Vector3 position)
        {
            // Composing leaves position x and z in the third row, and TransformVector2D adds them
            // as offsets.
            Matrix3x3 transform = Rotation(heading, side);

            transform = Translate(transform, new Vector3(position.x, position.y, position.z));

            return TransformVector2D(transform, point);
        }
        /// <summary>
        /// Rotate vector around the origin with angle
        /// </summary>
        /// <param name="vector"></param>
        /// <param name="angle"></param>
        /// <returns></returns>
        public static Vector3 Vec3DRotateAroundOrigin(Vector3 vector, float angle)
        {
            Matrix4x4 mat;
            // Rotation about the axis (0, 1, 0), which is the y axis.
            mat = Matrix4x4.Rotation(angle, 0f, 1f, 0);

           return Vector3.Transform(vector, mat);

        }

        /// <summary>
        /// Transforms matrix
        /// </summary>
        /// <param name="transform"></param>
        /// <param name="point"></param>
        /// <returns></returns>
        public static Vector3 TransformVector2D(Matrix3x3 transform, Vector3 point)
        {
            float tempX = (transform.m11 * point.x) + (transform.m21 * point.z) + transform.m31;
            float tempY = (transform.m12 * point.x) + (transform.m22 * point.z) + transform.m32;

            // The results go into x and z, while y is copied from the input.
            return new Vector3(tempX, point.y, tempY);
        }

        /// <summary>
        /// Forward and side vector to world space rotation matrix
        /// </summary>
        /// <param name="forward"></param>
        /// <param name="side"></param>
        /// <returns></returns>
        public static Matrix3x3 Rotation(Vector3 forward, Vector3 side)
        {
            Matrix3x3 transform;
            transform.m11 = forward.x; transform.m12 = forward.z; transform.m13 = 0;
            transform.m21 = side.x; transform.m22 = side.z; transform.m23 = 0;
            transform.m31 = 0; transform.m32 = 0; transform.m33 = 1;

            return transform;
        }
        /// <summary>
        /// Translates matrix back to origin of world space
        /// </summary>
        /// <param name="transform"></param>
        /// <param name="translation"></param>
        /// <returns></returns>
        public static Matrix3x3 Translate(Matrix3x3 transform, Vector3 translation)
        {
            Matrix3x3 mat;

            mat.m11 = 1; mat.m12 = 0; mat.m13 = 0;
            mat.m21 = 0; mat.m22 = 1; mat.m23 = 0;
            // Uses the translation's z for the second offset, to match the x–z plane.
            mat.m31 = translation.x; mat.m32 = translation.z; mat.m33 = 1;

            return transform * mat;
        }
	}
}
