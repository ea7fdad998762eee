using System.Collections.Generic;

namespace Mimenia.SDK
{
    /// <summary>
    /// Saves lists of serializable objects as a JsonArray of their JsonObjects, and reads them back.
    /// </summary>
    public static class _ISerializeableHelpers
    {
        public static JsonArray Serialize<T>(IEnumerable<T> _items) where T : ISerializable<JsonObject>
        {
            var jArray = new JsonArray();
            foreach (T item in _items)
            {
                jArray.Add(item.Serialize());
            }
            return jArray;
        }

        public static T[] Deserialize<T>(JsonArray _jArray) where T : ISerializable<JsonObject>, new()
        {
            var items = new T[_jArray.Count];
            for (int i = 0; i < items.Length; i++)
            {
                items[i] = new T();
                items[i].Deserialize((JsonObject)_jArray[i]);
            }
            return items;
        }
    }
}
