using System.Collections.Generic;
using Mimenia.SDK.GUI;
using Mimenia.SDK.Items;
using UnityEngine;

public class ShopWindow : WindowBase
{
    private static readonly Dictionary<SpritesEnum, Sprite> priceSprites = new Dictionary<SpritesEnum, Sprite>();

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
