/*
 * Builds a navigation graph around the level's collision meshes. For each mesh outline,
 * BuildPathFinding places waypoints pushed out from the edges, stores them as a PathObject, and
 * then cuts every object into three-node segments whose ids are numbered across all objects.
 * BuildAnotherSegment adds one more outline later with a smaller offset and continues the segment
 * numbering where the earlier build stopped. The Fetch methods let callers go from a segment id to
 * its nodes or its owning object, and step around an object's waypoints with wrap-around.
 */
using System;
using System.Collections.Generic;
using Vault;
using Math = System.Math;
using static DalbeNo.Collide;

namespace SandWars
{
    public class PathFinding
    {
        #region Path Finding Settings

        public class PathSegment
        {
            /// <summary>
            /// Filled element by element in the constructor, so the caller may reuse its own array.
            /// </summary>
            private PathNode[] connectedNodes;

            public PathSegment(int index, int pathObject, PathNode[] nodes)
            {
                this.SegmentID = index;
                this.PathObjectID = pathObject;
                connectedNodes = new PathNode[nodes.Length];

                for (int i = 0; i < nodes.Length; ++i)
                {
                    connectedNodes[i] = nodes[i];
                }
            }
            public int SegmentID
            {
                get;
                private set;
            }

            public int PathObjectID
            {
                get;
                private set;
            }

            public PathNode[] Nodes
            {
                get { return connectedNodes; }
            }
        }

        /// <summary>
        /// A waypoint, tagged with the id of the path object it belongs to and its index within
        /// that object.
        /// </summary>
        public class PathNode
        {
            public PathNode(int belongTo, int nodeIndex, Vector2 point)
            {
                ObjectID = belongTo;
                Position = point;
                NodeID = nodeIndex;
            }

            public Vector2 Position
            {
                get;
                private set;
            }
            public int NodeID
            {
                get;
                private set;
            }
            public int ObjectID
            {
                get;
                private set;
            }
        }
        private class PathObject
        {
            private int objectID;
            private PathNode[] wayPoints;

            public PathObject(int objectID, int waypointCount)
            {
                this.objectID = objectID;
                this.wayPoints = new PathNode[waypointCount];
            }

            public PathNode[] WayPoints
            {
                get { return this.wayPoints; }
            }
            public void AddPoint(int index, Vector2 point)
            {
                // The index is both the array slot and the node's NodeID.
                wayPoints[index] = new PathNode(this.objectID, index, point);
            }

            public void ConstructSegments(ref List<PathSegment> segments, ref int idStart, int pathObject)
            {
                // One array is reused for every segment; this works because PathSegment copies the
                // nodes into its own array.
                PathNode[] node = new PathNode[3];

                // The first segment wraps around: the last waypoint, waypoint 0 and waypoint 1, so
                // an object needs at least two waypoints.
                node[0] = wayPoints[wayPoints.Length - 1];
                node[1] = wayPoints[0];
                node[2] = wayPoints[1];
                segments.Add(new PathSegment(idStart, pathObject, node));
                idStart += 1;
                

                // Later segments start at each odd index, so every segment is centered on an edge
                // midpoint (even index) with the corner points on either side. With 6 waypoints:
                // (5,0,1), (1,2,3), (3,4,5).
                for (int i = 1; (i + 2) < wayPoints.Length; i += 2)
                {
                    node[0] = wayPoints[i];
                    node[1] = wayPoints[i + 1];
                    node[2] = wayPoints[i + 2];
                    segments.Add(new PathSegment(idStart, pathObject, node));
                    idStart += 1;
                }
            }

            public Vector2 FecthPoint(int nodeId)
            {
                return wayPoints[nodeId].Position;
            }
        }

        #endregion

        private int generateID;
        private int segmentCounter;
        private int currentPathObjects;
        private int savedWithoutTurretCollideMeshes;
        private List<PathSegment> segments = new List<PathSegment>();
        private List<PathObject> pathObjects = new List<PathObject>();

        #region Construction 

        public PathFinding()
        {
        }

        #endregion
        #region Public Methods

        public void BuildPathFinding()
        {
            this.SetNumberOfPathObjects(Arena.CModel.meshes.Count);
            int segmentCount = 0;
            foreach (Mesh mesh in Arena.CModel.meshes)
            {
                // Each edge contributes two waypoints, so an outline of n points gives 2(n - 1): a
                // mesh of 3 points yields 4.
                Vector2[] points = new Vector2[(mesh.points.Length - 1) * 2];
                int num = 0;
                segmentCount += mesh.points.Length - 1;

                for (int i = 0; i < mesh.points.Length - 1; ++i)
                {
                    Vector2 unitVector = mesh.points[i + 1] - mesh.points[i];
                    // First waypoint of the edge: its midpoint, moved 10 units along the edge's
                    // perpendicular.
                    Vector2 cornerOne = mesh.points[i] + unitVector / 2;
                    cornerOne = cornerOne + (unitVector.Perpendicular().Normalize() * 10);
                    points[num++] = cornerOne;

                    Vector2 cornerTwo;
                    if (i < mesh.points.Length - 2)
                    {
                        Vector2 tempVector = mesh.points[i + 2] - mesh.points[i + 1];
                        // At an inner corner the offset direction is the normalized sum of both
                        // edges' perpendiculars, so the point sits out along the corner's
                        // bisector.
                        cornerTwo = (mesh.points[i + 1] +
                            ((unitVector.Perpendicular() + tempVector.Perpendicular()).Normalize() *
                            10));
                    }
                    else
                    {
                        // The last point of an outline has no following edge, so only the last
                        // edge's perpendicular is used.
                        cornerTwo = (mesh.points[i + 1] +
                            (unitVector.Perpendicular().Normalize() * 10));
                    }
                    points[num++] = cornerTwo;
                }
                this.BuildPathObject(points);
            }
            this.BuildSegmentConnections(segmentCount);
        }

        private void SetNumberOfPathObjects(int count)
        {

        }

        private void BuildPathObject(Vector2[] points)
        {
            // pathObjects is indexed by generateID on the next line, so generateID must equal the
            // list's count before each add.
            pathObjects.Add(new PathObject(generateID, points.Length));
            for (int i = 0; i < points.Length; ++i)
            {
                pathObjects[generateID].AddPoint(i, points[i]);
            }
            ++generateID;
        }

        private void BuildSegmentConnections(int segmentCount)
        {
            // Segment ids are counted afresh from zero here; ConstructSegments advances the
            // counter once per segment created, and the final value is kept for later additions.
            segmentCount = 0;
            for (int i = 0; i < pathObjects.Count; ++i)
                pathObjects[i].ConstructSegments(ref segments, ref segmentCount, i);

            this.segmentCounter = segmentCount;
            this.currentPathObjects = pathObjects.Count;
            // Stays at the object count of the level build, while currentPathObjects grows with
            // each BuildAnotherSegment call.
            this.savedWithoutTurretCollideMeshes = pathObjects.Count;
        }

        public void BuildAnotherSegment(Mesh mesh)
        {
            Vector2[] points = new Vector2[(mesh.points.Length - 1) * 2];
            int num = 0;

            for (int i = 0; i < mesh.points.Length - 1; ++i)
            {
                Vector2 unitVector = mesh.points[i + 1] - mesh.points[i];
                Vector2 cornerOne = mesh.points[i] + unitVector / 2;
                // Same waypoint layout as BuildPathFinding, but with an offset of 8 units instead
                // of 10.
                cornerOne = cornerOne + (unitVector.Perpendicular().Normalize() * 8);
                points[num++] = cornerOne;

                Vector2 cornerTwo;
                if (i < mesh.points.Length - 2)
                {
                    Vector2 tempVector = mesh.points[i + 2] - mesh.points[i + 1];
                    cornerTwo = (mesh.points[i + 1] +
                        ((unitVector.Perpendicular() + tempVector.Perpendicular()).Normalize() * 8));
                }
                else
                {
                    cornerTwo = (mesh.points[i + 1] +
                        (unitVector.Perpendicular().Normalize() * 8));
                }
                points[num++] = cornerTwo;
            }
            this.BuildPathObject(points);
            this.BuildAdditionalSegments(this.segmentCounter);
        }

        private void BuildAdditionalSegments(int segmentCount)
        {
            // Only objects added since the last build get segments, and their ids continue from
            // segmentCounter.
            for (int i = this.currentPathObjects; i < pathObjects.Count; ++i)
                pathObjects[i].ConstructSegments(ref segments, ref segmentCount, i);
            
            this.segmentCounter = segmentCount;
            // Leaves currentPathObjects equal to pathObjects.Count.
            this.currentPathObjects += this.pathObjects.Count - this.currentPathObjects;
        }
        public PathNode[] FetchFromSegment(int segmentId)
        {
            return segments[segmentId].Nodes;
        }
        public int FetchPathObjectID(int segmentId)
        {
            return segments[segmentId].PathObjectID;
        }

        /// <summary>
        /// Takes a segment id, not an object id, and returns every waypoint of the object that
        /// segment belongs to.
        /// </summary>
        public PathNode[] FetchAllFromObjectID(int segmentId)
        {
            return pathObjects[segments[segmentId].PathObjectID].WayPoints;
        }

        public PathNode FetchNextNode(int objectId, int nodeId)
        {
            if (nodeId < 0)
            {
                // Negative ids are shifted up by a whole number of turns: with 6 waypoints, -1
                // becomes 5 and -7 becomes -7 + 12 = 5.
                nodeId += pathObjects[objectId].WayPoints.Length * (Math.Abs(nodeId / pathObjects[objectId].WayPoints.Length) + 1);
            }
            else
            {
                // Non-negative ids wrap by modulo: 7 with 6 waypoints gives 1.
                nodeId %= pathObjects[objectId].WayPoints.Length;
            }

            return pathObjects[objectId].WayPoints[nodeId];
        }

        #endregion
    }

}
