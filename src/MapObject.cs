using Mimenia.SDK;
using UnityEngine;

/// <summary>
/// A thing placed on the map, with its box; a tap on something it carries is a tap on it.
/// </summary>
public class MapObject : MonoBehaviour
{
    public BoxCollider Collider;

    public void OnTap()
    {
        Map.Tap(gameObject);
    }
}
