/*
 * Holds level geometry as a list of polylines and sweeps a circle along a path segment against
 * them. The instance Intersect runs the static overload on each mesh and keeps the earliest
 * contact whose normal opposes the direction of travel. The static overload finds the earliest
 * segment hit that faces the path and takes the normal from the closest point on that segment. The
 * nested Reader fills the mesh list from content data.
 */
namespace DalbeNo
{
    using System.Collections.Generic;
    using Microsoft.Xna.Framework.Content;
    using Vault;
    using Vault.Sheet;

    public class CollisionModel
    {
        public List<Collide.Mesh> meshes = new List<Collide.Mesh>();

        /// <summary>
        /// Returns false and leaves contact unchanged when no mesh yields a qualifying hit.
        /// </summary>
        public bool Intersect(Circle circle, Segment path, ref Collide.Contact contact)
        {
            var time = new Collide.Contact();
            time.time = float.MaxValue;

            var c = new Collide.Contact();

            var pathNormal = path.end - path.start;


            foreach (var mesh in meshes)
            {
                if (Intersect(circle, path, mesh, ref c))
                {
                    if (c.time < time.time)
                    {
                        if (c.normal.Dot(pathNormal) < 0.0f)
                        {
                            time = c;
                        }
                    }
                }
            }

            if (time.time == float.MaxValue)
                return false;

            contact = time;
            return true;
        }

        public static bool Intersect(Circle circle, Segment path, Collide.Mesh mesh, ref Collide.Contact contact)
        {
            var minTime = float.MaxValue;

            var pathNormal = path.end - path.start;

            var closestSegment = new Segment();

            // Each segment joins two consecutive points; the polyline does not close back to its
            // first point.
            for (int p = 0; p < mesh.points.Length - 1; p++)
            {
                var segment = new Segment(mesh.points[p], mesh.points[p + 1]);

                var time = 0.0f;
                if (Vault.Sheet.Intersect.Find(circle, path, segment, ref time) && time < minTime)
                {
                    var normal = segment.end - segment.start;
                    // Only segments whose perpendicular faces against the path count, so hits from
                    // the other side of a segment are ignored.
                    if (pathNormal.Dot(normal.Perpendicular()) < 0.0f)
                    {
                        minTime = time;
                        closestSegment = segment;
                    }
                }
            }

            if (minTime != float.MaxValue)
            {
                // Treats minTime as a fraction of the path: 0.25 along a path from (0,0) to (8,0)
                // puts the circle centre at (2,0).
                var closest = path.start + (path.end - path.start) * minTime;

                var difference = closestSegment.end - closestSegment.start;
                // Projects the centre onto the segment's line and clamps the result to 0..1, so an
                // endpoint is used beyond the segment. Example: segment (0,0)-(4,0) and centre
                // (5,1) give 20/16 = 1.25, clamped to 1, so the normal is (1,1)/√2.
                var higherDot = difference.Dot(closest - closestSegment.start) / difference.NormSquared();
                higherDot = Math.Max(0, Math.Min(1, higherDot));

                contact.normal = (closest - (closestSegment.start + difference * higherDot)).Normalize();
                contact.time = minTime;

                return true;
            }

            return false;
        }

        public class Reader : ContentTypeReader<CollisionModel>
        {
            protected override CollisionModel Read(ContentReader input, CollisionModel existingInstance)
            {
                if (existingInstance == null)
                    existingInstance = new CollisionModel();

                var count = input.ReadInt32();

                for (int p = 0; p < count; p++)
                {
                    var name = input.ReadString();
                    var points = new Vector2[input.ReadInt32()];

                    for (int q = 0; q < points.Length; q++)
                    {
                        // X is negated as each point is read, which mirrors the data horizontally.
                        points[q] = new Vector2(-input.ReadSingle(), input.ReadSingle());
                    }

                    existingInstance.meshes.Add(new Collide.Mesh(points));
                }

                return existingInstance;
            }
        }
    }
}
