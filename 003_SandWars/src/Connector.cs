/*
 * Keeps game entities in a spatial grid and in two linked lists, one static and one dynamic, and
 * answers collision and placement questions against them. Entities enter through AddObject, and
 * mesh outlines enter through InsertLines or InsertLinesFromOneMesh, which split each edge into
 * one wall entity per grid cell it crosses. Queries read those cells: the 3x3 block around an
 * entity, the cell under each corner of a spawn square, or every cell a ray passes through.
 * ConnectToGrid must run before any method that touches mGrid. CollisionCells returns one shared
 * list that the next call overwrites.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Vault;
using static DalbeNo.Collide;
using Vault.Sheet;

namespace SandWars
{
    public class Connector
    {
        private const float EnemyCount = 0.5f;

        public delegate void QueryCallback(int cell);

        private Grid<Entity> mGrid;
        /// <summary>
        /// Sentinel header nodes with null data. Real entries start at header.Next, which is what
        /// DynamicEntities and StaticEntities return.
        /// </summary>
        private ListObject<Entity> staticObjectHeader;
        private ListObject<Entity> dynamicObjectHeader;        
        private int count;
        /// <summary>
        /// Reused result buffer. CollisionCells hands out this same instance, so callers must copy
        /// it before calling again if they need the old contents.
        /// </summary>
        private List<TableObject<Entity>> adjacentEntitys = new List<TableObject<Entity>>();
        /// <summary>
        /// Bound once in the constructor, so every CollisionCells call passes the same delegate to
        /// Query.
        /// </summary>
        private QueryCallback handleOverlapping;        
        /// <summary>
        /// Shared by CollisionRay and reset at the start of each cast. InsertLine uses its own
        /// local visitor, so the two never disturb each other's traversal state.
        /// </summary>
        private CellVisitor<Entity> visitor = new CellVisitor<Entity>();
        private PathFinding pathFinding = new PathFinding();
        /// <summary>
        /// Scratch array for the four corners tested by OkToSpawn. It is overwritten on every call.
        /// </summary>
        private Vector2[] spawnPositions = new Vector2[4];
        /// <summary>
        /// Wall ID counter. Every per-cell piece of one inserted line shares the current value,
        /// InsertLine increments it after each line, and ResetGrid sets it back to zero.
        /// </summary>
        private int worldID;

        public Connector()
        {
            staticObjectHeader = new ListObject<Entity>(null);
            dynamicObjectHeader = new ListObject<Entity>(null);
            handleOverlapping = new QueryCallback(HandleOverLapping);
        }

        public PathFinding PathFinding { get { return pathFinding; } }

        /// <summary>
        /// Linear scan of Arena.Event.AllEvents() that returns the Min corner of the event nearest
        /// to position. Because the comparison is strict, the first event wins a tie. With no
        /// events it returns the default-constructed Vector3.
        /// </summary>
        public static Vector3 SearchSpawnPoint(Vector3 position)
        {
            float distance = float.MaxValue;
            Vector3 spawnPoint = new Vector3();
            for (int i = 0; i < Arena.Event.AllEvents().Count; i++)
            {
                float distTemp = (position - Arena.Event.AllEvents()[i].Min).Norm();
                if (distTemp < distance)
                {
                    spawnPoint = Arena.Event.AllEvents()[i].Min;
                    distance = distTemp;
                }
            }
            return spawnPoint;
        }

        /// <summary>
        /// Clears the shared buffer, then fills it with every grid node in the 3x3 block of cells
        /// around the entity.
        /// </summary>
        public List<TableObject<Entity>> CollisionCells(Entity entity)
        {
            adjacentEntitys.Clear();
            Query(entity, handleOverlapping);
            return adjacentEntitys;
        }        

        /// <summary>
        /// Visits the entity's own cell first, then its eight neighbours clockwise from North.
        /// Whatever index mGrid returns for a neighbour at the grid edge is passed to the callback
        /// unchanged.
        /// </summary>
        public void Query(Entity entity, QueryCallback callback)
        {
            Vector2 position = GridHelper.GetPosition(entity.Shape());
            int cell = mGrid.CellIndex(position.x, position.y);
            callback(cell);
            callback(mGrid.North(cell));
            callback(mGrid.NorthEast(cell));
            callback(mGrid.East(cell));
            callback(mGrid.SouthEast(cell));
            callback(mGrid.South(cell));
            callback(mGrid.SouthWest(cell));
            callback(mGrid.West(cell));
            callback(mGrid.NorthWest(cell));            
        }

        /// <summary>
        /// Walks the singly linked chain stored in the cell and appends each node, so one entity
        /// listed in two of the visited cells appears twice.
        /// </summary>
        public void HandleOverLapping(int cell)
        {
            for (TableObject<Entity> element = mGrid[cell]; element != null; element = element.Next)
            {
                adjacentEntitys.Add(element);
            }
        }

        /// <summary>
        /// Tests the four corners of a square of half-side radii around position, each as a circle
        /// of radius radii, against the entities in that corner's cell only. Example: position
        /// (10,10) with radii 2 checks (12,12), (8,12), (12,8) and (8,8). It returns false at the
        /// first overlap.
        /// </summary>
        public bool OkToSpawn(Vector2 position, float radii)
        {
            spawnPositions[0] = new Vector2(position.x + radii, position.y + radii);
            spawnPositions[1] = new Vector2(position.x - radii, position.y + radii);
            spawnPositions[2] = new Vector2(position.x + radii, position.y - radii);
            spawnPositions[3] = new Vector2(position.x - radii, position.y - radii);

            for (int i = 0; i < 4; ++i)
            {
                int cell = mGrid.CellIndex(spawnPositions[i].x, spawnPositions[i].y);
                if (SpawnOverlap(cell, spawnPositions[i], radii))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Circle-circle test on squared distances, so no square root is needed. The comparison is
        /// strict, so touching circles do not count: radii 2, enemy radius 3 and centre distance 5
        /// give 25 &gt; 25, which is false.
        /// </summary>
        private bool SpawnOverlap(int cell, Vector2 position, float radii)
        {
            for (TableObject<Entity> element = mGrid[cell]; element != null; element = element.Next)
            {
                Entity enemy = element.Data;
                float enemyRadii = GridHelper.GetRadius(enemy.Shape());

                //enemy position in vector2 for circle
                Vector2 enemyPosition = GridHelper.GetPosition(enemy.Shape());

                //circle collision against the entities in the cell
                float sumRadiuses = radii + enemyRadii;
                float distanceOne = (float)(position.x - enemyPosition.x);
                float distanceTwo = (float)(position.y - enemyPosition.y);

                if (sumRadiuses * sumRadiuses > distanceOne * distanceOne + distanceTwo * distanceTwo)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Convenience overload that discards the hit segment and its ID.
        /// </summary>
        public float CollisionRay(Vector2 start, Vector2 end)
        {
            Segment seg;
            int index;
            return CollisionRay(start, end, out seg, out index);
        }

        /// <summary>
        /// Casts the segment start→end through every cell the visitor walks in Arena.Connect.Grid
        /// and tests each edge of every Mesh-shaped entity there. The result is the smallest hit
        /// fraction, in (0,1). If the start cell is outside the grid or no mesh is met, the result
        /// is float.MaxValue. If meshes are met but none is hit, the result is 1, because
        /// IntersectSegment reports a miss as 1. segmentIndex stays -1 unless some edge produced a
        /// value below MaxValue.
        /// </summary>
        public float CollisionRay(Vector2 start, Vector2 end, out Segment collidingSegment, out int segmentIndex)
        {
            visitor.Reset(Arena.Connect.Grid, start, end);
            float minFraction = float.MaxValue;
            collidingSegment = new Segment();
            segmentIndex = -1;
            if (visitor.Cell < 0 || visitor.Cell >= Arena.Connect.Grid.Count)
            {
                return minFraction;
            }

            // do-while, so the starting cell is scanned before visitor.Next() advances along the
            // ray.
            do
            {
                for (TableObject<Entity> entityTable = Arena.Connect.Grid[visitor.Cell]; entityTable != null; entityTable = entityTable.Next)
                {
                    Entity entity = entityTable.Data;
                    Shape shape = entityTable.Data.Shape();

                    if (shape.Type() != ShapeType.Mesh) continue;

                    Mesh seg = (Mesh)shape;

                    for (int i = 1; i < seg.points.Length; i++)
                    {
                        Segment temp = new Segment(seg.points[i - 1], seg.points[i]);
                        float distance = IntersectSegment(temp, start, end);
                        if (distance < minFraction)
                        {
                            minFraction = distance;
                            collidingSegment = temp;
                            // The cast requires every Mesh-shaped entity in the grid to be a
                            // World; any other type throws InvalidCastException here.
                            segmentIndex = ((World)entityTable.Data).SegmentID;
                        }
                    }
                }
            } while (visitor.Next());
            return minFraction;
        }

        /// <summary>
        /// Signed distances of start, end and the segment's line along the segment's unit normal
        /// give the fraction t where the ray crosses that line. The dot test then keeps the hit
        /// only if it lies strictly between the segment's endpoints. Example: segment (0,0)-(10,0)
        /// with ray (5,-2)→(5,2) gives normal (0,1), t = (0-2)/(-2-2) = 0.5 and hit (5,0);
        /// (5,0)·(-5,0) = -25 &lt; 0, so it returns 0.5. A ray parallel to the line divides by
        /// zero, which yields Infinity or NaN and falls through to 1.
        /// </summary>
        private float IntersectSegment(Segment segment, Vector2 start, Vector2 end)
        {
            Vector2 unitVector = (segment.end - segment.start).Normalize();
            Vector2 normal = new Vector2(-unitVector.y, unitVector.x); //the point normal

            float distance = -normal.Dot(segment.start);
            float distStart = -normal.Dot(start);
            float distEnd = -normal.Dot(end);

            float timeOfImpact = (distance - distStart) / (distEnd - distStart);

            if (timeOfImpact > 0 && timeOfImpact < 1)
            {
                Vector2 hitPoint = start + (end - start) * timeOfImpact;
                if ((hitPoint - segment.start).Dot(hitPoint - segment.end) < 0)
                {
                    return timeOfImpact;
                }
            }
            return 1;
        }

        /// <summary>
        /// Rounds halves toward positive infinity: 2.5 gives 3, 2.4 gives 2, and -2.5 (floor -3,
        /// diff 0.5) gives -2.
        /// </summary>
        public int Round(float value)
        {
            float diff = value - (float)(System.Math.Floor(value));
            if (diff < 0.5f)
            {
                return (int)(System.Math.Floor(value));
            }
            return (int)(System.Math.Ceiling(value));
        }

        public void ConnectToGrid(Grid<Entity> grid)
        {
            mGrid = grid;
        }

        /// <summary>
        /// The entity's cell comes from its shape position. Its list node goes into the static list
        /// for CollisionType.Static and into the dynamic list for every other type, and then its
        /// grid node goes into that cell.
        /// </summary>
        public void AddObject(Entity entity, CollisionType type)
        {
            Vector2 position = GridHelper.GetPosition(entity.Shape());
            entity.GridObject.Cell = mGrid.CellIndex(position.x, position.y);
            bool flag = entity.ListObject.Removed;
            if (type == CollisionType.Static)
            {
                ListObject<Entity>.Insert(staticObjectHeader, entity.ListObject);
            }
            else
            {
                ListObject<Entity>.Insert(dynamicObjectHeader, entity.ListObject);
            }
            mGrid.Insert(entity.GridObject);
        }

        /// <summary>
        /// Unlike AddObject, the cell is supplied by the caller, because one line is split into a
        /// piece for each cell it crosses.
        /// </summary>
        private void Insert(World wall, int cell)
        {
            wall.GridObject.Cell = cell;
            mGrid.Insert(wall.GridObject);
        }

        /// <summary>
        /// Always removes the grid node, but unlinks the list node only if it is not already
        /// flagged Removed, so a second Remove does not unlink twice.
        /// </summary>
        public void Remove(Entity entity)
        {
            mGrid.Remove(entity.GridObject);

            if (!entity.ListObject.Removed)
            {
                ListObject<Entity>.Remove(entity.ListObject);
            }
        }

        /// <summary>
        /// Empties only the grid; both entity lists keep their nodes.
        /// </summary>
        public void Clear()
        {
            mGrid.Clear();
        }

        public ListObject<Entity> DynamicEntities
        {
            get { return dynamicObjectHeader.Next; }
        }

        public ListObject<Entity> StaticEntities
        {
            get { return staticObjectHeader.Next; }
        }

        public Grid<Entity> Grid
        {
            get { return mGrid; }
        }

        /// <summary>
        /// Counts the Enemy-type entries in the dynamic list. The total is also left in the count
        /// field.
        /// </summary>
        public int ActiveEnemies(float elapsed)
        {
            count = 0;
            for (ListObject<Entity> element = DynamicEntities; element != null; element = element.Next)
            {
                if (element.Data.Type() == EntityType.Enemy)
                {
                    ++count;
                }
            }            
            return count;
        }

        /// <summary>
        /// Like Clear, but also restarts wall IDs at zero. The static list still holds the old wall
        /// nodes.
        /// </summary>
        public void ResetGrid()
        {
            mGrid.Clear();
            worldID = 0;
        }

        /// <summary>
        /// Inserts each consecutive point pair as a line, so n points give n-1 lines. A mesh with
        /// fewer than two points inserts nothing.
        /// </summary>
        public void InsertLinesFromOneMesh(Mesh mesh)
        {   
            for (int i = 0; i + 1 < mesh.points.Length; i++)
            {
                InsertLine(mesh.points[i], mesh.points[i + 1]);
            }
        }

        public void InsertLines(List<DalbeNo.Collide.Mesh> meshes)
        {            
            foreach (Mesh mesh in meshes)
            {
                for (int i = 0; i + 1 < mesh.points.Length; i++)
                {
                    InsertLine(mesh.points[i], mesh.points[i + 1]);
                }
            }
        }

        /// <summary>
        /// Creates a separate World entity for each cell the line crosses, all with the same
        /// worldID, each linked into the static list and placed directly in its cell. The do-while
        /// includes the starting cell.
        /// </summary>
        private void InsertLine(Vector2 start, Vector2 end)
        {
            CellVisitor<Entity> visitor = new CellVisitor<Entity>(mGrid, start, end);
            do
            {
                World wall = new World(start, end, worldID);
                ListObject<Entity>.Insert(staticObjectHeader, wall.ListObject);                
                Insert(wall, visitor.Cell);
            } while (visitor.Next());
            ++worldID;
        }
    }
}
