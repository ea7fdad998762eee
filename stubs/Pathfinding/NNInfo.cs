// Stand-in for the A* Pathfinding Project's NNInfo: the result of a nearest-node query.
using UnityEngine;

namespace Pathfinding
{
    public struct NNInfo
    {
        public GraphNode node;
    }
}
