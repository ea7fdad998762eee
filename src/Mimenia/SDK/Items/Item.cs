using System;

namespace Mimenia.SDK.Items
{
    /// <summary>
    /// An amount of one item kind; its data comes from ItemDatabase by id.
    /// </summary>
    [Serializable]
    public class Item : ISerializable<JsonObject>
    {
        public static readonly Item Empty = new Item(-1, 0);

        public int id;
        public int Count;

        public Item()
        {
        }

        public Item(int _id, int _count)
        {
            id = _id;
            Count = _count;
        }

        public Item(ItemData _data, int _count) : this(_data.id, _count)
        {
        }

        public Item(JsonObject _data)
        {
            Deserialize(_data);
        }

        public ItemData Data
        {
            get { return ItemDatabase.instance[id]; }
        }

        public ItemCategory Category
        {
            get { return Data == null ? ItemCategory.None : Data.Category; }
        }

        /// <summary>
        /// The counts of two amounts of the first one's kind.
        /// </summary>
        public static Item operator +(Item a, Item b)
        {
            return new Item(a.id, a.Count + b.Count);
        }

        /// <summary>
        /// Reads a saved list under a key of an object; a missing key gives none.
        /// </summary>
        public static class _ISerializeableHelpers
        {
            public static T[] Deserialize<T>(JsonObject _data, string _key) where T : ISerializable<JsonObject>, new()
            {
                var saved = _data.Get<JsonArray>(_key);
                var items = new T[saved.CountSafe()];
                for (int i = 0; i < items.Length; i++)
                {
                    items[i] = new T();
                    items[i].Deserialize((JsonObject) saved[i]);
                }
                return items;
            }
        }

        public static bool IsIdentical(Item a, Item b)
        {
            return a.id == b.id && a.Count == b.Count;
        }

        public virtual JsonObject Serialize()
        {
            return new JsonObject { { "id", id }, { "c", Count } };
        }

        public void Deserialize(JsonObject _data)
        {
            id = _data.Get("id", 0);
            Count = _data.Get("c", 0);
        }

        public override string ToString()
        {
            return (Data == null ? id.ToString() : Data.name) + " x" + Count;
        }
    }
}
