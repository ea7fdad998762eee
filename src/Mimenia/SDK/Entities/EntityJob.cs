/*
 * A queued production job that serializes to a compact JSON object and reports its remaining time.
 */
using System;
using Mimenia.SDK.Tools;

namespace Mimenia.SDK.Entities
{
    /// <summary>
    /// One queued production: Count of item ID, ready at endingTime once started.
    /// </summary>
    [Serializable]
    public class EntityJob
    {
        public int ID { get; set; }

        public int Count { get; set; }

        public int Duration { get; set; }

        /// <summary>
        /// 0 while waiting in the queue.
        /// </summary>
        public long endingTime { get; set; }

        public ItemData AsItem
        {
            get { return ItemDatabase.instance[ID]; }
        }

        public float Timer
        {
            // A waiting job reports its full Duration; a started one reports endingTime minus
            // Clocks.time, never below zero. Ending at 1000 with the clock at 970 gives 30, and at
            // 1010 gives 0.
            get { return endingTime == 0 ? Duration : Math.Max(endingTime - Clocks.time, 0); }
        }

        public JsonObject Serialize()
        {
            return new JsonObject { { "i", ID }, { "c", Count }, { "d", Duration }, { "e", endingTime } };
        }

        public static EntityJob Deserialize(JsonObject _data)
        {
            // A missing count defaults to 1; every other missing key defaults to 0.
            return new EntityJob
            {
                ID = _data.Get("i", 0),
                Count = _data.Get("c", 1),
                Duration = _data.Get("d", 0),
                endingTime = _data.Get("e", 0L)
            };
        }
    }
}
