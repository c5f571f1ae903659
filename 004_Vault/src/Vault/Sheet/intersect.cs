/*
 * Static 2D intersection queries that report a parameter through time and leave it untouched when
 * they return false. Line and segment queries solve for a parameter along their first argument.
 * The moving-circle queries give the fraction of the path segment at first contact, with 0 at
 * path.start and 1 at path.end.
 */
using System;

namespace Vault.Sheet
{

	public static class Intersect
	{

		// epsilon (sort of arbitrarily chosen)
		private const float Epsilon = 0.0001f;

		/// <summary>
		/// Solves start1 + t*direction1 = start2 + s*direction2 with 2D cross products and returns
		/// t; a cross product below Epsilon (near-parallel lines) gives false. Example:
		/// (0,0)+t(1,0) against (2,-1)+s(0,1) gives denom 1 and t = 2.
		/// </summary>
		public static bool Find(Line first, Line second, ref float time)
		{
			Vector2 start1 = first.start;
			Vector2 direction1 = first.direction;
			Vector2 start2 = second.start;
			Vector2 direction2 = second.direction;
			Vector2 delta = start1 - start2;
			
			float denom = direction2.y * direction1.x - direction2.x * direction1.y;
		
			if (Math.Abs(denom) < Epsilon)
			{
				return false;
			}
		
			time = (direction2.x * delta.y - direction2.y * delta.x) / denom;

			return true;
		}

		/// <summary>
		/// Finds the hit as a fraction along the segment and rejects it outside [0, 1]. It then
		/// converts the hit point to the line's parameter, using the y component when the line's x
		/// direction is near zero.
		/// </summary>
		public static bool Find(Line line, Segment segment, ref float time)
		{
			Line lineSegment = new Line(segment.start, segment.end - segment.start);
			
			float time1 = 0.0f;

			if (!Find(lineSegment, line, ref time1))
			{
				return false;
			}

			if (time1 < 0.0f || time1 > 1.0f)
			{
				return false;
			}

			Vector2 intersection = lineSegment.start + time1 * lineSegment.direction;

			time = Math.Abs(line.direction.x) < Epsilon
				? (intersection.y - line.start.y) / line.direction.y
				: (intersection.x - line.start.x) / line.direction.x;

			return true;
		}

		/// <summary>
		/// The inner call already limits the hit to second; this method limits it to first and
		/// returns the fraction along first.
		/// </summary>
		public static bool Find(Segment first, Segment second, ref float time)
		{
			float time1 = 0.0f;
			Line firstLine = new Line(first.start, first.end - first.start);
			if (!Find(firstLine, second, ref time1))
			{
				return false;
			}
			if (time1 < 0.0f || time1 > 1.0f)
			{
				return false;
			}
			time = time1;
			return true;
		}

		public static bool Find(Circle circle,  Segment path, Line line, ref float time)
		{
			// check normal & plane eq. (part 1)
			Vector2 normal = line.direction.Perpendicular();
			normal = normal.Normalize();
			float b = -normal.Dot(line.start);
			float d = normal.Dot(path.start) + b;
			
			if (d < -circle.radius)
			{
				return false;
			}
			
			// When the start is within a radius of the infinite line, it is a hit at time 0 only
			// if the nearest point of the wall, clamped to its ends, lies within the radius.
			if (Math.Abs(d) <= circle.radius)
			{
				// Intersection near wall start
				// Project path begin on line
				float t1 = line.direction.Dot(path.start - line.start) / line.direction.NormSquared();
				
				t1 = Math.Clamp(t1, 0, 1);
				// Check collision
				
				if ((line.start + line.direction * t1 - path.start).NormSquared() > Math.Square(circle.radius))
				{
					return false;
				}
				time = 0.0f;
				
				return true;
			}
			
	
			// calc start param
			
			Vector2 direction = path.end - path.start;
			float denom = normal.Dot(direction);
			
			if (Math.Abs(denom) < Epsilon)
			{
				return false;
			}

			// plane eq. (part 2)
			// already calculated plane attributes have to be changed since circle has moved a little;
			float c = normal.Dot(path.start) + b;
			// This is the time when the signed distance falls to the radius. Example: radius 1, c
			// = 3 and denom = -4 give 0.5. Moving away makes denom positive and the time negative.
			float time1 = (circle.radius - c) / denom;

			if (time1 < 0.0f || time1 > 1.0f)
			{
				return false;
			}

			// save result
			time = time1;
	
			return true;
		}

		public static bool Find(Circle circle, Segment path, Vector2 point, ref float time)
		{
			Vector2 p = path.start - point;
			Vector2 d = path.end - path.start;
			float a = d.Dot(d);
			float radiusSqr = circle.radius * circle.radius;

			if (a <= 0.0f)
			{
				// not moving: only a hit if already touching
				if (p.Dot(p) > radiusSqr)
				{
					return false;
				}
				time = 0.0f;
				return true;
			}
			
			// (pos + vel*t - point.pos) * (pos + vel*t - point.pos) = circle.radius^2
			// (p + d*t)^2 = radiusSqr
			// d^2*t^2 + 2*p*d*t + p^2 = radiusSqr

			float b = 2.0f * p.Dot(d) / a;
			float c = (p.Dot(p) - radiusSqr) / a;
			// Example: p = (-3,0), d = (4,0), radius 1 give a = 16, b = -1.5, c = 0.5 and dis =
			// 0.25, so the roots are 1 and 0.5, and 0.5 wins.
			float dis = b * b - 4.0f * c;
	
			if (dis < 0.0f)
			{
				return false;
			}
			
			dis = (float)Math.Sqrt(dis);
			
			float t0 = (-b + dis) / 2.0f;
			
			if (t0 < 0.0f)
			{
				t0 = float.MaxValue;
			}
			
			float t1 = (-b - dis) / 2.0f;
			
			if (t1 < 0.0f)
			{
				t1 = float.MaxValue;
			}
			
			float t = Math.Min(t0, t1);
			
			if (t > 1.0f)
			{
				return false;
			}
			
			time = t;
			
			return true;
		}

		/// <summary>
		/// First tries the wall's infinite line, keeping that time only if the circle's centre then
		/// projects within the segment ends, give or take Epsilon. Then it tests both endpoints as
		/// points and reports the earliest time found.
		/// </summary>
		public static bool Find(Circle circle, Segment path, Segment segment, ref float time)
		{
			float bestTime = float.MaxValue;
			float currentTime = float.MaxValue;
			Vector2 line = segment.end - segment.start;

			if (Find(circle, path, new Line(segment.start, line), ref currentTime))
			{
				Vector2 intersection = path.start + (path.end - path.start) * currentTime;
				float t = (intersection - segment.start).Dot(line) / line.NormSquared();
				if (t >= -Epsilon && t <= 1.0f + Epsilon)
				{
					bestTime = currentTime;
				}
			}

			// test start
			if (Find(circle, path, segment.start, ref currentTime))
			{
				bestTime = Math.Min(bestTime, currentTime);
			}

			// test end
			if (Find(circle, path, segment.end, ref currentTime))
			{
				bestTime = Math.Min(bestTime, currentTime);
			}

			if (bestTime != float.MaxValue)
			{
				time = bestTime;
				return true;
			}
			return false;
		}

		/// <summary>
		/// A static overlap check: true when the closest point of the segment, found by clamping
		/// the projection to [0, 1], lies within the radius of position.
		/// </summary>
		public static bool Test(Circle circle, Vector2 position, Segment segment)
		{
			Vector2 direction = segment.end - segment.start;
			float t = direction.Dot(position - segment.start) / direction.NormSquared();
			t = Math.Clamp(t, 0.0f, 1.0f);
			Vector2 intersection = segment.start + direction * t;
			return (intersection - position).NormSquared() <= Math.Square(circle.radius);
		}

		/// <summary>
		/// A moving circle against a still one reduces to a point test with the two radii added
		/// together; only b's radius is used.
		/// </summary>
		public static bool Find(
			Circle a,
			Segment path,
			Circle b,
			Vector2 position,
			ref float time)
		{
			return Find(new Circle(a.radius + b.radius), path, position, ref time);
		}
	}
}
