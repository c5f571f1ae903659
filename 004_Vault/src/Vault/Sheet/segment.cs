/*
 * A 2D segment between start and end, with its length and squared length.
 */
using System;

namespace Vault.Sheet
{

	public struct Segment
	{

		public Vector2 start, end;

		public Segment(Vector2 a, Vector2 b)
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
