/*
 * Represents a plane as normal·x + d = 0 and intersects it with another plane or with a line. The
 * normal is not normalized unless Normalize is called, and the near-zero tests use a fixed
 * tolerance of 0.0005.
 */
using Math = System.Math;

namespace Vault
{
    public struct Plane
    {
        public Vector3 normal;
        public float d;

        public Plane(Vector3 normal, float d)
        {
            this.normal = normal;
            this.d      = d;
        }

        public Plane(Vector3 normal, Vector3 p)
        {
            this.normal = normal;
            d = -normal.Dot(p);
        }

        /// <summary>
        /// The direction of the normal, and so which side counts as positive, depends on the order
        /// of the three points.
        /// </summary>
        public Plane(Vector3 a, Vector3 b, Vector3 c)
        {
            normal = (c - a).Cross(b - a);
            d      = -normal.Dot(a);
        }

        public Plane Normalize()
        {
            float l = normal.Norm();
            return new Plane(normal / l, d / l);
        }

        /// <summary>
        /// The line's direction is the cross product of the two normals. For the first component of
        /// that direction that is clearly nonzero, the matching coordinate is set to 0 and the
        /// other two are solved from both plane equations. Parallel planes fall through to a
        /// default Line.
        /// </summary>
        public Line Intersect(Plane plane)
        {
            float EPSILON = 0.0005f;
            
            Vector3 direction = normal.Cross(plane.normal);

            if (Math.Abs(direction.x) > EPSILON)  // If direction.x != 0 
            {
                Vector2 p = Solve(normal.y, normal.z, d, plane.normal.y, plane.normal.z, plane.d);

                return new Line(new Vector3(0, p.x, p.y), direction); 
            }

            if (Math.Abs(direction.y) > EPSILON)  // if direction.y != 0 
            {
                Vector2 p = Solve(normal.x, normal.z, d, plane.normal.x, plane.normal.z, plane.d);

               return new Line(new Vector3(p.x, 0, p.y), direction);
            }

            if (Math.Abs(direction.z) > EPSILON)  // if direction.z != 0 
            {
                Vector2 p = Solve(normal.x, normal.y, d, plane.normal.x, plane.normal.y, plane.d);

                return new Line(new Vector3(p.x, p.y, 0), direction);
            }

            return new Line();
        }

        /// <summary>
        /// Solves a*x + b*y + d1 = 0 and u*x + v*y + d2 = 0; the denominator a*v - u*b equals, up
        /// to sign, the direction component the caller checked. When a is near zero, y is taken
        /// from the first equation divided by b, which cannot then be zero.
        /// </summary>
        private static Vector2 Solve(float a, float b, float d1, float u, float v, float d2)
        {
            float EPSILON = 0.0005f;

            if (Math.Abs(a) >= EPSILON)
            {
                float y = (u * d1 - a * d2) / (a * v - u * b);
                float x = (-d1 - b * y) / a;

                return new Vector2(x, y);
            }
            else
            {
                float x = (v * d1 - b * d2) / (u * b - a * v);
                float y = (-d1 - a * x) / b;

                return new Vector2(x, y);
            }
        }

        /// <summary>
        /// Returns the t at which point + t*direction meets the plane, or NaN if the line is nearly
        /// parallel to it.
        /// </summary>
        public float Intersect(Line line)
        {
            float EPSILON = 0.0005f;

            float v = normal.Dot(line.direction);

            if (Math.Abs(v) < EPSILON)
            {
                return float.NaN;
            }

            float par = -(normal.Dot(line.point) + d) / v;

            return par;
        }

        public static bool Equals(Plane lhs, Plane rhs, float epsilon)
        {
            return Vector3.Equals(lhs.normal, rhs.normal, epsilon) && Math.Abs(lhs.d - rhs.d) <= epsilon;
        }

        public override string ToString()
        {
            return "[" + normal + ", " + d + "]";
        }
    }
}
