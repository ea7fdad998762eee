using UnityEngine;

/// <summary>
/// Holds the town's areas, its children.
/// </summary>
public class AreaManager : MonoBehaviour
{
    public static AreaManager instance { get; private set; }

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Highlights the area of the index and no other.
    /// </summary>
    public void Activate(int _index)
    {
        foreach (var area in GetComponentsInChildren<Area>(true))
            area.ToggleHighlight(area.Index == _index);
    }

    public static Area FindArea(Vector3 position)
    {
        if (instance == null)
            return null;
        foreach (var area in instance.GetComponentsInChildren<Area>(true))
            if (area.Contains(position))
                return area;
        return null;
    }
}
