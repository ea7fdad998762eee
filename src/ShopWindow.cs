using System.Collections.Generic;
using Mimenia.SDK;
using Mimenia.SDK.Entities;
using Mimenia.SDK.GUI;
using Mimenia.SDK.Items;
using UnityEngine;

public class ShopWindow : WindowBase
{
    private static readonly Dictionary<SpritesEnum, Sprite> priceSprites = new Dictionary<SpritesEnum, Sprite>();

    [SerializeField] protected GUIList itemsList;

    /// <summary>
    /// The level whose new buildings the player has looked at.
    /// </summary>
    private int seenLevel;

    public static ShopWindow instance
    {
        get { return GUIManager.Instance.GetWindow<ShopWindow>(); }
    }

    public static void Show()
    {
        instance.Open();
    }

    /// <summary>
    /// The buildings new at the player's level, until the shop has been looked at.
    /// </summary>
    public int GetCountOfNew()
    {
        if (seenLevel >= Player.Current.level)
            return 0;
        return EntityDatabase.GetNews(Player.Current.level).NewEntities.Count;
    }

    public override void OnOpen()
    {
        seenLevel = Player.Current.level;
        Player.NewBuildingListUpdate.Execute();
        // A row for each kind whose building has a price.
        itemsList.Clear(0);
        foreach (EntityData entity in EntityDatabase.instance.entries)
        {
            var pack = entity.GetPack(Player.Current);
            if (pack != null && pack.price > 0)
                itemsList.GetItem<ShopItemPrefab>(entity, true).Init(entity, pack);
        }
    }

    /// <summary>
    /// Price and bonus sprites by name; each is made once, on first use.
    /// </summary>
    public static Sprite GetPriceSprite(SpritesEnum sprite)
    {
        Sprite result;
        if (!priceSprites.TryGetValue(sprite, out result))
            priceSprites[sprite] = result = new Sprite { name = sprite.ToString() };
        return result;
    }
}
