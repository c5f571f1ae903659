/*
 * Finds waypoints from the actor around obstacles to a target, using the outline nodes of path
 * objects in the collision world. A ray from actor to target is cast first; a clear view leaves
 * Path empty. Otherwise a breadth-first search starts on the obstacle that was hit and walks its
 * node chain both ways. From each node it casts a ray to the target. It stops at the first node
 * with a clear view; when a ray hits a different obstacle it branches onto that obstacle in both
 * directions. Parent links are indexes into the closed list, so the route is traced back from the
 * goal node and then reversed into Path, from the first node to the node that sees the target.
 */
using System.Collections.Generic;
using Vault;
using Vault.Sheet;
using DalbeNo.Graphics;

namespace SandWars
{
    /// <summary>
    /// PathGenerator generates a path between two objects, it only uses the minimal number of points.
    /// Note::
    /// It is a bit expensive but it could be used in your World when dealing with many Object (agents) 
    /// </summary>
    public class PathGenerator
    {
        #region Fields
        private bool hasPath;                        // Helper variable
        private AiEnemy actor;                        // Actor using the path
        /// <summary>
        /// Scratch copy used only to reverse Path.
        /// </summary>
        private List<Vector2> pathValues = new List<Vector2>(); // For Sorting
        /// <summary>
        /// FIFO order makes the search breadth-first, so routes with fewer nodes are found first.
        /// </summary>
        private Queue<SearchNode> openNodes = new Queue<SearchNode>(50);
        /// <summary>
        /// Also stores parents: a node's Parent is its index in this list.
        /// </summary>
        private List<SearchNode> closedNodes = new List<SearchNode>(50);
        public List<Vector2> Path = new List<Vector2>(20);
        #endregion

        #region Constructors
        /// <summary>
        /// Creates an instance of the PathGenerator class
        /// </summary>
        /// <param name="actor">Actor using this instance</param>
        public PathGenerator(AiEnemy actor)
        {
            this.actor = actor;
            this.pathValues.Capacity = 50;
            this.closedNodes.Capacity = 50;
        }
        #endregion

        #region Methods

        /// <summary>
        /// Generate the path between object and target
        /// </summary>
        /// <param name="target">Entity target</param>
        public void GeneratePath(Entity target)
        {
            // Cleared first, so a clear view or a failed search leaves the caller an empty path.
            Path.Clear();

            Segment s;
            int firstSegmentId;

            Vector2 start = new Vector2(this.actor.Position().x,
                                        this.actor.Position().y);
            Vector2 end = new Vector2(target.Position().x, target.Position().y);
            
            // The return is the fraction of the ray travelled before a hit, so 1 or more means
            // nothing was hit; firstSegmentId is the segment that was struck.
            float percentage = Arena.Connect.CollisionRay(start, end, out s, out firstSegmentId);

            if (percentage >= 1f) { return; } // Clear view
            // also sets the member variable "Path" to contain all the path nodes
            this.hasPath = false;
            this.GeneratePath( target, firstSegmentId);
        }

        // used to generate the path
        private void GeneratePath(Entity target, int firstSegmentId)
        {
            this.openNodes.Clear();
            this.closedNodes.Clear();


            PathFinding.PathNode[] pathNodes = Arena.Connect.PathFinding.FetchFromSegment(firstSegmentId);


            PathFinding.PathNode initial = pathNodes[1];

            Vector2 targetPosition = new Vector2(target.Position().x, target.Position().y);

            // Takes the neighbours at +1 and -1 along the hit object's chain, each searched in its
            // matching direction.
            PathFinding.PathNode firstNode = Arena.Connect.PathFinding.FetchNextNode(initial.ObjectID, initial.NodeID + 1);
            PathFinding.PathNode secondNode = Arena.Connect.PathFinding.FetchNextNode(initial.ObjectID, initial.NodeID - 1);

            // Parent -1 marks a root, which ends the trace-back.
            this.openNodes.Enqueue(new SearchNode(firstNode, 1, -1));
            this.openNodes.Enqueue(new SearchNode(secondNode, -1, -1));

            int endID;
            Segment segment;
            int parentID;
            SearchNode result = new SearchNode();
            
            bool found = false;

            while (this.openNodes.Count > 0)
            {
                result = this.openNodes.Dequeue();

                // already searched from this node in this direction
                if (this.IsClosed(result))
                {
                    continue;
                }
                
                // no obstructions?
                if (Arena.Connect.CollisionRay(result.PathNode.Position, targetPosition, out segment, out endID) >= 1)
                {
                    found = true;
                    break;
                }
                // Add to closed and get the index
                this.closedNodes.Add(result);
                // The index of the node just closed becomes the parent of anything enqueued from
                // it.
                parentID = this.closedNodes.Count - 1;

                int objectID = Arena.Connect.PathFinding.FetchPathObjectID(endID);

                // A different obstacle blocks the view, so both directions on it are opened.
                if (objectID != result.PathNode.ObjectID)
                {
                    pathNodes = Arena.Connect.PathFinding.FetchFromSegment(endID);

                    firstNode = Arena.Connect.PathFinding.FetchNextNode(objectID, pathNodes[1].NodeID + 1);
                    secondNode = Arena.Connect.PathFinding.FetchNextNode(objectID, pathNodes[1].NodeID - 1);

                    this.openNodes.Enqueue(new SearchNode(firstNode, 1, parentID));
                    this.openNodes.Enqueue(new SearchNode(secondNode, -1, parentID));
                }
                else
                {
                    // The same obstacle still blocks the view, so the search moves one node
                    // further in the current direction.
                    PathFinding.PathNode node = Arena.Connect.PathFinding.FetchNextNode(objectID, result.PathNode.NodeID + result.SearchDirection);
                    this.openNodes.Enqueue(new SearchNode(node, result.SearchDirection, parentID));
                }
            }

            if (!found)
            {
                return;
            }

            // Positions are added from the goal node back toward the root, so Path is in reverse
            // order until it is flipped below.
            this.Path.Add(result.PathNode.Position);

            int parent = result.Parent;

            while (parent != -1)
            {
                this.Path.Add(this.closedNodes[parent].PathNode.Position);
                parent = this.closedNodes[parent].Parent;
            }

            this.pathValues.Clear();

            for (int i = 0; i < this.Path.Count; i++)
            {
                this.pathValues.Add(this.Path[i]);
            }

            int count = 0;

            // Writes the copy back in reverse: [C, B, A] becomes [A, B, C], with the first node to
            // visit at index 0.
            for (int i = this.pathValues.Count - 1; i >= 0; i--)
            {
                this.Path[count++] = this.pathValues[i];
            }

            if (this.Path.Count > 0)
            {
                this.hasPath = true;
            }
        }
        // Checks whether the node was already searched in the same direction
        private bool IsClosed(SearchNode node)
        {
            // A linear scan, so the cost grows with the number of nodes closed.
            for (int i = 0; i < this.closedNodes.Count; i++)
            {
                SearchNode closed = this.closedNodes[i];
                if (closed.PathNode.ObjectID == node.PathNode.ObjectID &&
                    closed.PathNode.NodeID == node.PathNode.NodeID &&
                    closed.SearchDirection == node.SearchDirection)
                {
                    return true;
                }
            }
            return false;
        }

        // Get if the Generator has a path
        public bool HasPath
        {
            get { return this.hasPath; }
        }
        #endregion

        #region Subclasses

        /// <summary>
        /// SearchNode is a node on an obstacle outline, the way the walk moves along the chain (+1
        /// or -1), and the closed-list index of its parent.
        /// </summary>
        private struct SearchNode
        {
            public PathFinding.PathNode PathNode;
            public int SearchDirection;
            public int Parent;

            public SearchNode(PathFinding.PathNode pathNode, int searchDirection, int parent)
            {
                this.PathNode = pathNode;
                this.SearchDirection = searchDirection;
                this.Parent = parent;
            }
        }
        #endregion
    }
}
