using System;
using UnityEngine;

/// <summary>
/// A part of the town that opens at a level; Bounds is its ground rectangle (x, z).
/// </summary>
public class Area : MonoBehaviour
{
    public int Index;
    public int Level;
    public Rect Bounds;

    public bool Unlocked { get; private set; }

    public bool IsClickable = true;

    public event Action<bool> OnUnlocked;

    public bool Contains(Vector3 _position)
    {
        return _position.x >= Bounds.x && _position.x < Bounds.x + Bounds.width
            && _position.z >= Bounds.y && _position.z < Bounds.y + Bounds.height;
    }

    public void Unlock()
    {
        Unlocked = true;
        if (OnUnlocked != null)
            OnUnlocked(true);
    }
}
