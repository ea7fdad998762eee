using System;
using UnityEngine;

/// <summary>
/// One icon of a bubble over a building; a drop bubble shows an item the building gives.
/// </summary>
public class Bubble
{
    public Sprite Icon;
    public bool IsDrop;
    public Action OnClick;
}
