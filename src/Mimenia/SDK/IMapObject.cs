using UnityEngine;

namespace Mimenia.SDK
{
    /// <summary>
    /// Object placed on the map: its footprint and whether taps reach it.
    /// </summary>
    public interface IMapObject : IClickable
    {
        GameObject gameObject { get; }
        Transform transform { get; }
        Vector3 Size { get; }
        bool IsClickable { get; }
        bool IsDynamic { get; }
    }
}
