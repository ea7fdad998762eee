// Stand-in for the A* Pathfinding Project's GridGraph: an unbounded grid of square cells on the ground (the x/z plane).
using System.Collections.Generic;
using UnityEngine;

namespace Pathfinding
{
    public class GridGraph
    {
        /// <summary>The side of a cell in world units; cell (i, j) is centred on (i * nodeSize, 0, j * nodeSize).</summary>
        public float nodeSize = 1f;

        private readonly Dictionary<(int, int), GridNode> m_Nodes = new Dictionary<(int, int), GridNode>();

        /// <summary>The node of the cell that holds position; the same node each time for a cell.</summary>
        public NNInfo GetNearest(Vector3 position)
        {
            var key = (Mathf.RoundToInt(position.x / nodeSize), Mathf.RoundToInt(position.z / nodeSize));
            if (!m_Nodes.TryGetValue(key, out GridNode node))
            {
                node = new GridNode { position = new Vector3(key.Item1 * nodeSize, 0f, key.Item2 * nodeSize) };
                m_Nodes[key] = node;
            }
            return new NNInfo { node = node };
        }
    }
}
