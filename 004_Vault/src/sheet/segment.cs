using System;

namespace Vault
{

	public struct Segment
	{

		public Vector3 start, end;

		public Segment(Vector3 a, Vector3 b)
		{
			start = a;
			end = b;
		}

		public float LengthSquared()
		{
			return (end - start).NormSquared();
		}

		public float Length()
		{
			return Math.Sqrt(LengthSquared());
		}
	}

}
