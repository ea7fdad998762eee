// Stand-in for the A* Pathfinding Project's GridNode: a cell of a GridGraph.
namespace Pathfinding
{
    public class GridNode : GraphNode
    {
    }
}
