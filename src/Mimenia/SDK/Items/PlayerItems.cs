/*
 * Holds a player's item counts by id, and every change goes through Change, which stores the
 * count, then reports an effect and raises the per-player and global events. Add methods check the
 * shared storage of goods against StorageSize unless the ProcessMethod skips it; remove methods
 * check held counts, and the list versions are all-or-nothing. Effects can be held between
 * EffectDelayBegin and EffectDelayEnd and replayed later with EffectDelayExecute. Serialize and
 * Deserialize store the counts as a JSON object keyed by id.
 */
using System;
using System.Collections.Generic;
using Mimenia.SDK.Plugins;
using UnityEngine;

namespace Mimenia.SDK.Items
{
    /// <summary>
    /// The items a player holds. Goods (categories past HardCurrency) share a storage of
    /// StorageSize units; currencies are not limited.
    /// </summary>
    public class PlayerItems
    {
        /// <summary>
        /// One change: the object it came from, the item, the signed delta and how to show it.
        /// </summary>
        public class OnItemUpdateStack
        {
            public GameObject Object;
            public int ItemId;
            public int Count;
            public DisplayType Display;
        }

        public class EffectStack
        {
            public List<OnItemUpdateStack> Stack { get; set; }

            public EffectStack()
            {
                Stack = new List<OnItemUpdateStack>();
            }
        }

        #region Fields

        /// <summary>
        /// An id with no entry counts as 0; removing an item down to 0 keeps its entry.
        /// </summary>
        private readonly Dictionary<int, int> counts = new Dictionary<int, int>();
        /// <summary>
        /// Not null only while effects are being held, between EffectDelayBegin and EffectDelayEnd.
        /// </summary>
        private EffectStack delayed;

        public Player Player { get; private set; }

        public int StorageSize = 50;

        /// <summary>
        /// Item id, change and tag of every change to a count.
        /// </summary>
        public event Action<int, int, StatisticTag> ItemsUpdatedEvent;

        /// <summary>
        /// Raised right after ItemsUpdatedEvent for every player, with the player first.
        /// </summary>
        public static event Action<Player, int, int, StatisticTag> ItemsUpdatedEventGlobal;

        /// <summary>
        /// A store purchase was paid, by any player.
        /// </summary>
        public static Action<IAP.VirtualGood> OnGlobalPurchased;

        /// <summary>
        /// Every gain or loss, shown from its object as its Display says; held back between
        /// EffectDelayBegin and EffectDelayEnd.
        /// </summary>
        public event Action<OnItemUpdateStack> OnEffect;

        #endregion

        public PlayerItems(Player _player)
        {
            Player = _player;
        }

        #region Counts

        /// <summary>
        /// Coins, Gems and Experience are new Item snapshots; changing their Count leaves the held
        /// counts alone.
        /// </summary>
        public Item Coins
        {
            get { return Held(ItemDatabase.instance.basicCurrencyId); }
        }

        public Item Gems
        {
            get { return Held(ItemDatabase.instance.bankCurrencyId); }
        }

        public Item Experience
        {
            get { return Held(ItemDatabase.instance.expId); }
        }

        private Item Held(int _id)
        {
            return new Item(_id, ItemCount(_id));
        }

        public int ItemCount(int _id)
        {
            int count;
            return counts.TryGetValue(_id, out count) ? count : 0;
        }

        public IEnumerable<Item> All()
        {
            // Zero counts are skipped here but kept in counts and in Serialize.
            foreach (var pair in counts)
                if (pair.Value != 0)
                    yield return new Item(pair.Key, pair.Value);
        }

        public int StorageUsed
        {
            get
            {
                int used = 0;
                // With 10 of one good, 15 of another and 500 coins, 25 units are used; currencies
                // don't count.
                foreach (var pair in counts)
                    if (IsStored(pair.Key))
                        used += pair.Value;
                return used;
            }
        }

        private static bool IsStored(int _id)
        {
            var data = ItemDatabase.instance[_id];
            // Relies on category order: only categories declared after HardCurrency are goods, and
            // an unknown id is never stored.
            return data != null && data.Category > ItemCategory.HardCurrency;
        }

        #endregion

        #region Add

        /// <summary>
        /// Adds the item's count to the list's item of the same id, or a copy when there is none.
        /// </summary>
        public static void AddItemsToListWithoutDuplicates(Item _item, List<Item> _list)
        {
            // The matching list entry is changed in place, so a caller holding that Item sees the
            // new Count.
            var same = _list.Find(t => t.id == _item.id);
            if (same != null)
                same.Count += _item.Count;
            else
                _list.Add(new Item(_item.id, _item.Count));
        }

        public bool CanAddItem(int _id, int _count, ProcessMethod _method = ProcessMethod.CheckLimits)
        {
            // ProcessMethod values from storage onward skip the limit, as do currencies; this
            // relies on the enum's order.
            if (_method >= ProcessMethod.storage || !IsStored(_id))
                return true;
            // With StorageSize 50 and 45 used, 5 more goods fit and 6 don't.
            return StorageUsed + _count <= StorageSize;
        }

        public bool CanAddItems(IList<Item> _items, ProcessMethod _method = ProcessMethod.CheckLimits)
        {
            if (_method >= ProcessMethod.storage)
                return true;
            // Only goods are summed, so coins in the list never make the check fail.
            int stored = 0;
            foreach (var item in _items)
                if (IsStored(item.id))
                    stored += item.Count;
            return StorageUsed + stored <= StorageSize;
        }

        public bool AddItem(int _id, int _count, GameObject _object, StatisticTag _tag,
            ProcessMethod _method = ProcessMethod.CheckLimits, DisplayType _display = DisplayType.Normal)
        {
            if (!CanAddItem(_id, _count, _method))
                return false;
            // Silent turns the shown display into Hidden; the count and the events change as
            // usual.
            Change(_id, _count, _object, _tag, _method == ProcessMethod.Silent ? DisplayType.Hidden : _display);
            return true;
        }

        public bool AddItem(Item _item, GameObject _object, StatisticTag _tag,
            ProcessMethod _method = ProcessMethod.CheckLimits, DisplayType _display = DisplayType.Normal)
        {
            return AddItem(_item.id, _item.Count, _object, _tag, _method, _display);
        }

        /// <summary>
        /// All or nothing: under a checking method nothing is added unless everything fits.
        /// </summary>
        public bool AddItems(IList<Item> _items, GameObject _object, StatisticTag _tag,
            ProcessMethod _method = ProcessMethod.CheckLimits, DisplayType _display = DisplayType.Normal)
        {
            if (!CanAddItems(_items, _method))
                return false;
            foreach (var item in _items)
                AddItem(item.id, item.Count, _object, _tag, ProcessMethod.NoCheck, _display);
            return true;
        }

        /// <summary>
        /// The storage too small to take these items, or null when they fit.
        /// </summary>
        public Storage GetStorageTight(int _id, int _count)
        {
            // Both overloads check under CheckLimits, whatever method the later add will use.
            return CanAddItem(_id, _count) ? null : new Storage(this);
        }

        public Storage GetStorageTight(IList<Item> _items)
        {
            return CanAddItems(_items) ? null : new Storage(this);
        }

        /// <summary>
        /// Copies _items into _list (a new one when null), adding up the counts of the same id.
        /// </summary>
        public static List<Item> AddItemsToListWithoutDuplicates(IList<Item> _items, List<Item> _list)
        {
            if (_list == null)
                _list = new List<Item>();
            foreach (var item in _items)
            {
                // Ids repeated inside _items merge too, because the first copy is added to _list
                // before the next one is searched for.
                var same = _list.Find(t => t.id == item.id);
                if (same != null)
                    same.Count += item.Count;
                else
                    _list.Add(new Item(item.id, item.Count));
            }
            return _list;
        }

        #endregion

        #region Remove

        public bool CanRemoveItem(int _id, int _count)
        {
            return ItemCount(_id) >= _count;
        }

        public bool CanRemoveItem(Item _item)
        {
            return CanRemoveItem(_item.id, _item.Count);
        }

        /// <summary>
        /// Counts of the same id add up, so a list naming an item twice needs both amounts.
        /// </summary>
        public bool CanRemoveItems(IList<Item> _items)
        {
            // Holding 5 wood, a list with 3 wood and 4 wood needs 7 and fails, even though each
            // line alone would pass.
            var need = new Dictionary<int, int>();
            foreach (var item in _items)
            {
                int n;
                need.TryGetValue(item.id, out n);
                need[item.id] = n + item.Count;
            }
            foreach (var pair in need)
                if (!CanRemoveItem(pair.Key, pair.Value))
                    return false;
            return true;
        }

        public bool RemoveItem(int _id, int _count, GameObject _object, StatisticTag _tag)
        {
            if (!CanRemoveItem(_id, _count))
                return false;
            // Removals are shown with Normal display.
            Change(_id, -_count, _object, _tag, DisplayType.Normal);
            return true;
        }

        public void RemoveItem(Item _item, GameObject _object, StatisticTag _tag)
        {
            // The result of the check is dropped; a short count removes nothing.
            RemoveItem(_item.id, _item.Count, _object, _tag);
        }

        /// <summary>
        /// All or nothing: returns false and removes nothing when any count is short.
        /// </summary>
        public bool RemoveItems(IList<Item> _items, GameObject _object, StatisticTag _tag)
        {
            if (!CanRemoveItems(_items))
                return false;
            // Lines are removed without a per-line check, since the summed check above already
            // covered repeated ids.
            foreach (var item in _items)
                Change(item.id, -item.Count, _object, _tag, DisplayType.Normal);
            return true;
        }

        #endregion

        #region Effects

        public void EffectDelayBegin()
        {
            // Calling it again before EffectDelayEnd starts a new buffer and drops what was held.
            delayed = new EffectStack();
        }

        public EffectStack EffectDelayEnd()
        {
            // Gives an empty stack when no delay began; the held effects aren't shown until they
            // are passed to EffectDelayExecute.
            var stack = delayed ?? new EffectStack();
            delayed = null;
            return stack;
        }

        public void EffectDelayExecute(EffectStack _stack)
        {
            // Goes through ShowEffect, so effects replayed while a new delay is open are held
            // again.
            foreach (var effect in _stack.Stack)
                ShowEffect(effect);
        }

        private void ShowEffect(OnItemUpdateStack _effect)
        {
            if (delayed != null)
                delayed.Stack.Add(_effect);
            else if (OnEffect != null)
                OnEffect(_effect);
        }

        #endregion

        private void Change(int _id, int _delta, GameObject _object, StatisticTag _tag, DisplayType _display)
        {
            // A zero delta changes nothing and raises no event or effect.
            if (_delta == 0)
                return;
            // The count is stored before the effect and the events, so handlers reading ItemCount
            // see the new value; adding 3 to a held 4 stores 7 and reports 3.
            counts[_id] = ItemCount(_id) + _delta;
            ShowEffect(new OnItemUpdateStack { Object = _object, ItemId = _id, Count = _delta, Display = _display });
            if (ItemsUpdatedEvent != null)
                ItemsUpdatedEvent(_id, _delta, _tag);
            if (ItemsUpdatedEventGlobal != null)
                ItemsUpdatedEventGlobal(Player, _id, _delta, _tag);
        }

        #region Save

        public JsonObject Serialize()
        {
            var data = new JsonObject();
            foreach (var pair in counts)
                data[pair.Key.ToString()] = pair.Value;
            return data;
        }

        public void Deserialize(JsonObject _data)
        {
            // Replaces all counts without raising events or effects; keys must parse as ints.
            counts.Clear();
            foreach (var pair in _data)
                counts[int.Parse(pair.Key)] = Convert.ToInt32(pair.Value);
        }

        #endregion
    }
}
