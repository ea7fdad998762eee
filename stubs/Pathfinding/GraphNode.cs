// Stand-in for the A* Pathfinding Project's GraphNode: a node of a graph, at a world position.
using UnityEngine;

namespace Pathfinding
{
    public abstract class GraphNode
    {
        public Vector3 position { get; set; }
    }
}
