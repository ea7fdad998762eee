using System;
using System.Collections.Generic;
using Mimenia.SDK.Items;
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

    /// <summary>
    /// What buying the area costs.
    /// </summary>
    public List<Item> ItemPrice = new List<Item>();

    /// <summary>
    /// Shown while the area is selected.
    /// </summary>
    public GameObject Highlight;

    public event Action<bool> OnUnlocked;

    public bool Contains(Vector3 _position)
    {
        return _position.x >= Bounds.x && _position.x < Bounds.x + Bounds.width
            && _position.z >= Bounds.y && _position.z < Bounds.y + Bounds.height;
    }

    /// <summary>
    /// Sets the lock state; with _notify the OnUnlocked listeners hear it.
    /// </summary>
    public void Set(bool _unlocked, bool _notify)
    {
        Unlocked = _unlocked;
        if (_notify && OnUnlocked != null)
            OnUnlocked(_unlocked);
    }

    public void ToggleHighlight(bool _on)
    {
        Highlight.SetActive(_on);
    }

    public void Unlock()
    {
        Unlocked = true;
        if (OnUnlocked != null)
            OnUnlocked(true);
    }
}
