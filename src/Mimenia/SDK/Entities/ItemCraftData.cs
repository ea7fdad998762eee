using System;
using System.Collections.Generic;
using Mimenia.SDK.Items;

namespace Mimenia.SDK.Entities
{
    /// <summary>
    /// A recipe: Components are spent to make Item in Time seconds, from player level Level.
    /// </summary>
    [Serializable]
    public class ItemCraftData
    {
        public Item Item = new Item();
        public List<Item> Components = new List<Item>();
        public int Time;
        public int Level = 1;

        public ItemCraftData()
        {
        }

        public ItemCraftData(ItemData _item)
        {
            Item = new Item(_item.id, 1);
        }
    }
}
