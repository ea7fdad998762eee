using Mimenia.SDK;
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
        PlayerData.SerializationSubscribe("areas", Save, Load);
    }

    /// <summary>
    /// Whether each area is unlocked, by its index.
    /// </summary>
    JsonObject Save(Player _player)
    {
        var data = new JsonObject();
        foreach (var area in GetComponentsInChildren<Area>(true))
            data[area.Index.ToString()] = area.Unlocked;
        return data;
    }

    void Load(Player _player, JsonObject _data)
    {
        if (_data == null)
            return;
        foreach (var area in GetComponentsInChildren<Area>(true))
            area.Set(_data.Get(area.Index.ToString(), false), true);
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
