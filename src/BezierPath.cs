using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// Path of scene nodes a Vehicle travels, from the far end (node 0) to its stop (the last node).
/// </summary>
[Serializable]
public class BezierPath
{
    public Transform[] nodes = new Transform[0];

    public Transform[] reverseNodes
    {
        get { return nodes.Reverse().ToArray(); }
    }

    public int count
    {
        get { return nodes.Length; }
    }

    public Vector3 this[int _index]
    {
        get { return nodes[_index].position; }
        set { nodes[_index].position = value; }
    }
}
