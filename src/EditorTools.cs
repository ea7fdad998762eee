using UnityEngine;

/// <summary>
/// Asset editing, which only the Unity editor does; in the game these calls do nothing.
/// </summary>
public static class EditorTools
{
    public static void AddObjectToAsset(Object _object, Object _asset)
    {
    }

    public static void SetDirtySafe(Object _object)
    {
    }
}
