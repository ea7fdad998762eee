// Stand-in for the A* Pathfinding Project's AstarPath: the scene's pathfinder, holding the graph data.
using Pathfinding;
using UnityEngine;

public class AstarPath : MonoBehaviour
{
    public static AstarPath active;

    public AstarData astarData = new AstarData();

    private void Awake()
    {
        active = this;
    }

    private void OnDestroy()
    {
        if (active == this) active = null;
    }
}
