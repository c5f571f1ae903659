/*
 * Stops particles that touch edges of mesh-shaped, non-player entities in the particle's grid
 * cell, testing in the x-y plane only. Update receives the particle array and its live count.
 */
using System;
using static DalbeNo.Collide;
using Vault.Sheet;

namespace SandWars
{
    public class ParticleCollisionSink : ParticleModifier
    {
        private int Sign(float x)
        {
            if (x < 0.0f) return -1;
            if (x > 0.0f) return 1;
            return 0;
        }
        public void Update(float seconds, Particle[] particles, ref int count)
        {
            for (int i = 0; i < count; )
            {
                bool fast = false;
                // Only the cell under the particle's center is searched, so an edge lying in a
                // neighbouring cell is not tested.
                int index = Arena.Connect.Grid.CellIndex(particles[i].Position.X,
                                                                            particles[i].Position.Y);

                for (var item = Arena.Connect.Grid[index]; item != null; item = item.Next)
                {
                    if((item.Data.Type() != EntityType.Player) && (item.Data.Shape().Type()==ShapeType.Mesh))
                    {
                        var mesh = (Mesh)item.Data.Shape();
                        Vault.Vector2 center = new Vault.Vector2(particles[i].Position.X, particles[i].Position.Y);

                        // Edges join consecutive points, starting from index 1; the last point is
                        // not joined back to the first.
                        for (int j = 1; j < mesh.points.Length; ++j)
                        {
                            Vault.Vector2 p0 = mesh.points[j];
                            Vault.Vector2 p1 = mesh.points[j - 1];
                            Vault.Vector2 axis = p1 - p0;
                            Vault.Vector2 normal = axis.Perpendicular();
                            Vault.Vector2 n = normal.Normalize();
                            float na = n.Dot(p0);
                            float nb = n.Dot(center);
                            // Distance from the center to the edge's infinite line, minus the
                            // particle's Size; a negative value means the circle overlaps that
                            // line.
                            float interval = Math.Abs(na - nb) - particles[i].Size;

                            if (interval < 0.0f)
                            {
                                var s = new Segment(p0, p1);
                                // A negative dot product means the center lies inside the circle
                                // whose diameter is the edge, so it is beside the segment rather
                                // than beyond an end. Example: edge (0,0)-(2,0) and center (1,0.5)
                                // give (-1,0.5)·(1,0.5) = -0.75.
                                if ((center - s.end).Dot(center - s.start) < 0.0f)
                                {
                                    particles[i].Velocity = new Microsoft.Xna.Framework.Vector3(0.0f,0.0f,0.0f);
                                    // break leaves only this mesh's edge loop; later entities in
                                    // the same cell are still tested.
                                    break;
                                }
                                else
                                {
                                    continue;
                                }
                            }
                        }


                    }
                }
                
                if (!fast)
                {
                    ++i;
                }
            }
        }
    }
}
