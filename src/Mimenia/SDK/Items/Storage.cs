using System.Collections.Generic;
using Mimenia.SDK.Entities;
using Mimenia.SDK.Plugins;

namespace Mimenia.SDK.Items
{
    /// <summary>
    /// The player's goods storage (PlayerItems.StorageSize) seen in levels: each level has a size,
    /// and each level but the last a price that buys the next.
    /// </summary>
    public class Storage
    {
        public class StorageNameInfo
        {
            public EntityData Tag { get; set; }
            public string Text { get; set; }
        }

        private static string nameKey;
        private static string entityName;
        private static readonly List<int> sizes = new List<int>();
        private static readonly List<List<Item>> prices = new List<List<Item>>();

        /// <summary>
        /// Reads {"name", "entity", "levels": [{"size", "price": [item]}]}.
        /// </summary>
        public static void Load(string _json)
        {
            var data = JsonObject.FromJson(_json);
            nameKey = data.Get<string>("name");
            entityName = data.Get<string>("entity");
            sizes.Clear();
            prices.Clear();
            foreach (JsonObject level in data.GetForced<JsonArray>("levels"))
            {
                sizes.Add(level.Get<int>("size"));
                var price = new List<Item>();
                foreach (JsonObject item in level.GetForced<JsonArray>("price"))
                    price.Add(new Item(item));
                prices.Add(price);
            }
        }

        public Storage(PlayerItems _owner)
        {
            Owner = _owner;
            StorageName = new StorageNameInfo { Tag = EntityDatabase.instance[entityName], Text = Language.Get(nameKey) };
        }

        public PlayerItems Owner { get; private set; }

        public StorageNameInfo StorageName { get; private set; }

        public int Size
        {
            get { return Owner.StorageSize; }
            set { Owner.StorageSize = value; }
        }

        public int CurrentAmount
        {
            get { return Owner.StorageUsed; }
        }

        /// <summary>
        /// The highest level whose size the storage has reached.
        /// </summary>
        private int Level
        {
            get
            {
                int level = 0;
                while (level + 1 < sizes.Count && sizes[level + 1] <= Size)
                    level++;
                return level;
            }
        }

        public int NextSize
        {
            get { return sizes[System.Math.Min(Level + 1, sizes.Count - 1)]; }
        }

        public List<Item> UpgradePrice()
        {
            return new List<Item>(prices[Level]);
        }

        /// <summary>
        /// Pays the price and grows to the next size; false when the price is not held or there is
        /// no next level.
        /// </summary>
        public bool TryUpgrade()
        {
            if (NextSize <= Size || !Owner.RemoveItems(UpgradePrice(), null, StatisticTag.SLOTBUY))
                return false;
            Size = NextSize;
            return true;
        }
    }
}
