using UnityEngine;

/// <summary>
/// Orders the sprites under it back to front by depth, so units in a pen overlap rightly.
/// </summary>
public class SortingGroupSorter : MonoBehaviour
{
    void LateUpdate()
    {
        foreach (var sprite in GetComponentsInChildren<SpriteRenderer>())
        {
            sprite.sortingOrder = -(int)(sprite.transform.position.z * 100);
        }
    }
}
