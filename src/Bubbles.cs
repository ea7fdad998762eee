using System;
using UnityEngine;

/// <summary>
/// Bubbles over buildings: each shown bubble is a child "Bubble TAG" of the building's bubble node, with one
/// sprite per icon.
/// </summary>
public static class Bubbles
{
    private const string Prefix = "Bubble ";

    public static Bubble BIcon(Sprite _icon, Action _onClick)
    {
        return new Bubble {Icon = _icon, OnClick = _onClick};
    }

    public static Bubble BDrop(Sprite _icon, Action _onClick)
    {
        return new Bubble {Icon = _icon, OnClick = _onClick, IsDrop = true};
    }

    /// <summary>
    /// Replaces the node's bubble of that tag.
    /// </summary>
    public static void ShowCustom(Transform _node, string _tag, params Bubble[] _bubbles)
    {
        Hide(_node, _tag);
        GameObject bubble = new GameObject(Prefix + _tag);
        bubble.transform.SetParent(_node, false);
        foreach (Bubble b in _bubbles)
        {
            GameObject icon = new GameObject(b.IsDrop ? "drop" : "icon");
            icon.transform.SetParent(bubble.transform, false);
            icon.AddComponent<SpriteRenderer>().sprite = b.Icon;
        }
    }

    public static void Hide(Transform _node, string _tag)
    {
        Transform bubble = _node.Find(Prefix + _tag);
        if (bubble != null)
            UnityEngine.Object.DestroyImmediate(bubble.gameObject);
    }

    /// <summary>
    /// Hides every bubble of the node.
    /// </summary>
    public static void Hide(Transform _node)
    {
        for (int i = _node.childCount - 1; i >= 0; i--)
        {
            if (_node.GetChild(i).name.StartsWith(Prefix))
                UnityEngine.Object.DestroyImmediate(_node.GetChild(i).gameObject);
        }
    }
}
