/*
 * Derives six clipping planes from a projection matrix and classifies spheres and boxes against
 * them as inside, outside or straddling. Planes are stored normalized, with normals pointing out
 * of the volume, so a positive signed distance means outside. Set must run, directly or through
 * the constructor, before the Intersect methods give meaningful answers, because the default
 * constructor leaves all six planes zeroed.
 */
using System;

namespace Vault
{
    public class Frustum
    {
        public static readonly int NearIndex   = 0;
        public static readonly int FarIndex    = 1;
        public static readonly int BottomIndex = 2;
        public static readonly int TopIndex    = 3;
        public static readonly int LeftIndex   = 4;
        public static readonly int RightIndex  = 5;

        private Plane[] planes = new Plane[6];

        /// <summary>
        /// Valid indexes are 0 to 5, as given by the index constants; any other value throws from
        /// the array access.
        /// </summary>
        public Plane this[int index]
        {
            get { return planes[index]; }
            set { planes[index] = value; }
        }

        public Plane Near
        {
            get { return planes[NearIndex]; }
            set { planes[NearIndex] = value; }
        }

        public Plane Far
        {
            get { return planes[FarIndex]; }
            set { planes[FarIndex] = value; }
        }

        public Plane Bottom
        {
            get { return planes[BottomIndex]; }
            set { planes[BottomIndex] = value; }
        }

        public Plane Top
        {
            get { return planes[TopIndex]; }
            set { planes[TopIndex] = value; }
        }

        public Plane Left
        {
            get { return planes[LeftIndex]; }
            set { planes[LeftIndex] = value; }
        }

        public Plane Right
        {
            get { return planes[RightIndex]; }
            set { planes[RightIndex] = value; }
        }

        public Frustum()
        {
        }

        public Frustum(Matrix4x4 projection)
        {
            Set(projection);
        }

        /// <summary>
        /// Each plane is a combination of the matrix's columns, negated so that its normal faces
        /// outward; near uses the third column alone, which matches a clip-space depth range
        /// starting at 0. Normalizing makes plane.d and the dot products in Intersect true
        /// distances that can be compared with a radius.
        /// </summary>
        public void Set(Matrix4x4 projection)
        {
            Near   = new Plane(new Vector3(-projection.m13, -projection.m23, -projection.m33), -projection.m43).Normalize();
            Far    = new Plane(new Vector3(projection.m13 - projection.m14, projection.m23 - projection.m24, projection.m33 - projection.m34), projection.m43 - projection.m44).Normalize();
            Bottom = new Plane(new Vector3(-projection.m14 - projection.m12, -projection.m24 - projection.m22, -projection.m34 - projection.m32), -projection.m44 - projection.m42).Normalize();
            Top    = new Plane(new Vector3(projection.m12 - projection.m14, projection.m22 - projection.m24, projection.m32 - projection.m34), projection.m42 -  projection.m44).Normalize();
            Left   = new Plane(new Vector3(-projection.m14 - projection.m11, -projection.m24 - projection.m21, -projection.m34 - projection.m31), -projection.m44 - projection.m41).Normalize();
            Right  = new Plane(new Vector3(projection.m11 - projection.m14, projection.m21 - projection.m24, projection.m31 - projection.m34), projection.m41 - projection.m44).Normalize();
        }

        /// <summary>
        /// Returns Outside as soon as the centre lies more than one radius beyond any plane; a
        /// centre within one radius of a plane downgrades the result to Intersecting. With radius
        /// 2, distances of 3, 1 and -3 give Outside, Intersecting and no change.
        /// </summary>
        public IntersectResult Intersect(Sphere sphere, Vector3 position)
        {
            IntersectResult result = IntersectResult.Inside;

            foreach (Plane plane in planes)
            {
                float d = plane.normal.Dot(position) + plane.d;
                
                if (d > sphere.radius)
                {
                    return IntersectResult.Outside;
                }

                if (d >= -sphere.radius)
                {
                    result = IntersectResult.Intersecting;
                }
            }

            return result;
        }

        public IntersectResult Intersect(Box box, Vector3 position)
        {
            IntersectResult result = IntersectResult.Inside;

            foreach (Plane plane in planes)
            {
                // For each axis this picks the offset that minimises the dot product with the
                // normal, which is the corner deepest inside this plane; corner2 mirrors it to the
                // corner farthest outside.
                Vector3 corner1 = new Vector3(plane.normal.x < 0 ? box.radii.x : -box.radii.x, plane.normal.y < 0 ? box.radii.y : -box.radii.y, plane.normal.z < 0 ? box.radii.z : -box.radii.z);
                Vector3 corner2 = position - corner1;
                corner1 += position;

                // If even the innermost corner is outside this plane, the whole box is outside.
                if (plane.normal.Dot(corner1) + plane.d > 0)
                {
                    return IntersectResult.Outside;
                }

                if (plane.normal.Dot(corner2) + plane.d > 0)
                {
                    result = IntersectResult.Intersecting;
                }
            }

            return result;
        }

        /// <summary>
        /// The first three rows of the transform, scaled by the box radii, are the box's half-axes,
        /// and the fourth row is its centre, so the same corner test also works for a rotated box.
        /// </summary>
        public IntersectResult Intersect(Box box, Matrix4x4 transform)
        {
            Vector3 axis1 = new Vector3(transform.m11, transform.m12, transform.m13) * box.radii.x;
            Vector3 axis2 = new Vector3(transform.m21, transform.m22, transform.m23) * box.radii.y;
            Vector3 axis3 = new Vector3(transform.m31, transform.m32, transform.m33) * box.radii.z;
            Vector3 pos   = new Vector3(transform.m41, transform.m42, transform.m43);

            IntersectResult result = IntersectResult.Inside;

            foreach (Plane plane in planes)
            {
                // Each half-axis is signed against the normal to build the corner with the lowest
                // signed distance; for an axis-aligned transform this gives the same corner as the
                // per-component choice above.
                Vector3 corner1 = (plane.normal.Dot(axis1) < 0 ? axis1 : -axis1) + 
                                  (plane.normal.Dot(axis2) < 0 ? axis2 : -axis2) + 
                                  (plane.normal.Dot(axis3) < 0 ? axis3 : -axis3);
                Vector3 corner2 = pos - corner1;
                corner1 += pos;

                if (plane.normal.Dot(corner1) + plane.d > 0)
                {
                    return IntersectResult.Outside;
                }

                if (plane.normal.Dot(corner2) + plane.d > 0)
                {
                    result = IntersectResult.Intersecting;
                }
            }

            return result;
        }
    }
}
