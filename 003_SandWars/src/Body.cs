/*
 * Stores a body's position, yaw/pitch/roll, velocity and force; Heading uses yaw alone.
 */
using Vault;

namespace SandWars
{
	public struct Body
	{
		public Vector3 position;
		public float yaw, pitch, roll;
		public Vector3 velocity;
		public Vector3 force;

		public Vector3 Heading()
		{
			Matrix3x3 r = Matrix3x3.Rotation(yaw, 0, 0, 1);
			return r.Row(1);
		}
	}
}
