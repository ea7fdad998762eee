using System;
using System.Collections.Generic;

namespace Mimenia.SDK
{
    /// <summary>
    /// Keyed parts of the player's save: each subscriber writes and reads its own object under its key.
    /// </summary>
    public static class PlayerData
    {
        private class Subscriber
        {
            public string Key;
            public Func<Player, JsonObject> Serialize;
            public Action<Player, JsonObject> Deserialize;
        }

        private static readonly List<Subscriber> subscribers = new List<Subscriber>();

        public static void SerializationSubscribe(string _key, Func<Player, JsonObject> _serialize, Action<Player, JsonObject> _deserialize)
        {
            subscribers.Add(new Subscriber {Key = _key, Serialize = _serialize, Deserialize = _deserialize});
        }

        public static void SerializationUnsubscribe(string _key)
        {
            subscribers.RemoveAll(_s => _s.Key == _key);
        }

        /// <summary>
        /// Subscribers whose behaviour was destroyed drop out.
        /// </summary>
        private static Subscriber[] Live()
        {
            subscribers.RemoveAll(_s => _s.Serialize.Target is UnityEngine.Object owner && owner == null);
            return subscribers.ToArray();
        }

        /// <summary>
        /// Writes each subscriber's object into the save; a null object is left out.
        /// </summary>
        public static void Serialize(Player _player, JsonObject _data)
        {
            foreach (Subscriber subscriber in Live())
            {
                JsonObject part = subscriber.Serialize(_player);
                if (part != null)
                    _data[subscriber.Key] = part;
            }
        }

        /// <summary>
        /// Gives each subscriber its object from the save, or null when the save has none.
        /// </summary>
        public static void Deserialize(Player _player, JsonObject _data)
        {
            foreach (Subscriber subscriber in Live())
                subscriber.Deserialize(_player, _data.Get<JsonObject>(subscriber.Key));
        }
    }
}
