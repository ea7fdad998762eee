using System;
using System.Collections.Generic;

namespace Mimenia.SDK.Entities
{
    /// <summary>
    /// Named numbers; a number read as an entry is that entry's id.
    /// </summary>
    [Serializable]
    public class FilterValuesLocalData : FilterLocalData
    {
        [Serializable]
        public class Value
        {
            public string Key;
            public double Number;
        }

        public List<Value> Values = new List<Value>();

        /// <summary>
        /// Named assets, such as a skeleton for the entity's look.
        /// </summary>
        [Serializable]
        public class ObjectValue
        {
            public string Key;
            public UnityEngine.Object Object;
        }

        public List<ObjectValue> Objects = new List<ObjectValue>();

        public byte GetValue(string _key, byte _default)
        {
            var value = Values.Find(t => t.Key == _key);
            return value == null ? _default : (byte) value.Number;
        }

        public T GetValue<T>(string _key) where T : DatabaseEntry
        {
            var value = Values.Find(t => t.Key == _key);
            return value == null ? null : (T) Database.Find(typeof(T), (int) value.Number);
        }
    }
}
