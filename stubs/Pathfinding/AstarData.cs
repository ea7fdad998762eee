// Stand-in for the A* Pathfinding Project's AstarData: the graphs of the pathfinder.
namespace Pathfinding
{
    public class AstarData
    {
        public GridGraph gridGraph = new GridGraph();
    }
}
