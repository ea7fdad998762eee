using System;
using Mimenia.SDK.Items;
using UnityEngine;

[Serializable]
public class ItemData : DatabaseEntry
{
    public Sprite icon;
    public int BasicPrice;
    public int Experience;
    public int Level = 1;

    /// <summary>
    /// Bits of the groups the item belongs to, as kinds of plant.
    /// </summary>
    public int TagMask;

    public new ItemCategory Category
    {
        get { return (ItemCategory) category; }
        set { category = (byte) value; }
    }
}
