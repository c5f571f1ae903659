using Vault;

namespace DalbeNo.Graphics
{
	public struct TransformKey
	{
		public long time;
		public Vector3 position;
		public Quaternion orientation;
		public Vector3 scale;

		public Matrix4x4 ToMatrix()
		{
			Matrix3x3 m3 = orientation.ToMatrix();

			Matrix4x4 m4 = Matrix4x4.Identity;
			m4.m11 = m3.m11;
			m4.m12 = m3.m12;
			m4.m13 = m3.m13;
			m4.m21 = m3.m21;
			m4.m22 = m3.m22;
			m4.m23 = m3.m23;
			m4.m31 = m3.m31;
			m4.m32 = m3.m32;
			m4.m33 = m3.m33;
			// Translation goes in the fourth row (m41 to m43), beside the rotation in the upper
			// 3x3.
			m4.m41 = position.x;
			m4.m42 = position.y;
			m4.m43 = position.z;

			return m4 * Matrix4x4.Scaling(scale);
		}

		public Transform ToTransform()
		{
			Matrix3x3 rotation = orientation.ToMatrix();

			Matrix3x3 scl = Matrix3x3.Identity;
			scl.m11 = scale.x;
			scl.m22 = scale.y;
			scl.m33 = scale.z;

			return new Transform(rotation * scl, position * scl);
		}

		public static TransformKey Interpolate(TransformKey first, TransformKey second, float time)
		{
			TransformKey key;

			key.position = Vector3.Lerp(first.position, second.position, time);
			key.orientation = Quaternion.Slerp(first.orientation, second.orientation, time);
			key.scale = Vector3.Lerp(first.scale, second.scale, time);

			// Time is always zero here, not blended; a caller needing a key time must set it.
			key.time = 0L;

			return key;
		}
	}
}
