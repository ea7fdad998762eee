using System.Collections.Generic;
using Mimenia.SDK.Entities;
using UnityEngine;

/// <summary>
/// What a feed window shows: the recipes to drag and the harvest tool.
/// </summary>
public struct FeedUIResult
{
    public List<ItemCraftData> Receipes;
    public Sprite HarvestSprite;
}
