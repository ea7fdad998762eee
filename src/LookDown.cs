using UnityEngine;

/// <summary>
/// Keeps an object upright whatever its parent's turn.
/// </summary>
public static class LookDown
{
    public static void Apply(Transform _transform)
    {
        _transform.rotation = Quaternion.identity;
    }
}
