/*
 * Serializable id and count pair that converts into an Item, building it once on first use.
 */
using System;
using System.Collections.Generic;
using Mimenia.SDK;
using Mimenia.SDK.Items;

namespace Mimenia.SDK.Items
{
    [Serializable]
    public class ItemLight
    {
        private Item asItem;

        public int id;
        public int Count;
        
        public Item AsItem
        {
            get
            {
                // Cached on first access, so later changes to id or Count do not reach the
                // returned Item.
                return asItem ?? (asItem = new Item(id, Count));
            }
        }

        public static implicit operator Item(ItemLight _item)
        {
            // A null ItemLight converts to null instead of throwing.
            return _item == null ? null : _item.AsItem;
        }

        public ItemData Data
        {
			get
			{
                return AsItem == null ? null : AsItem.Data;
			}
        }

        public static Item[] AsItems(IList<ItemLight> _items)
        {
            Item[] items = new Item[_items.Count];
            // The array keeps the input order.
            for (int i = _items.Count - 1; i >= 0; i--)
                items[i] = _items[i].AsItem;
            return items;
        }
    }
}
