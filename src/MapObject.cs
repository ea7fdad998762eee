using System.Collections.Generic;
using Mimenia.SDK;
using UnityEngine;

/// <summary>
/// A thing placed on the map, with its box; a tap on something it carries is a tap on it.
/// </summary>
public class MapObject : MonoBehaviour
{
    public BoxCollider Collider;

    /// <summary>
    /// Every map object in the scene.
    /// </summary>
    public static List<MapObject> objectList = new List<MapObject>();

    /// <summary>
    /// The ground it takes: its collider's box, or a unit box where it stands.
    /// </summary>
    public Bounds BoundingBox
    {
        get { return Collider != null ? new Bounds(Collider.GetPoint(), Collider.size) : new Bounds(transform.position, Vector3.one); }
    }

    void Awake()
    {
        objectList.Add(this);
    }

    void OnDestroy()
    {
        objectList.Remove(this);
    }

    public void OnTap()
    {
        Map.Tap(gameObject);
    }
}
