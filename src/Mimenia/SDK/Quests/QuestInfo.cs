/*
 * Holds one quest: the items it asks for, the items it rewards, its type, time and giver. It
 * converts to and from a JsonObject with short keys. ready and IsBuyable read the current player's
 * inventory on every call, so their answers change as items are gained or spent. state is not part
 * of the saved form, so Deserialize leaves it as it was.
 */
using System.Collections.Generic;

namespace Mimenia.SDK.Quests
{
    /// <summary>
    /// A quest made from a task: what it asks for and what it gives.
    /// </summary>
    public class QuestInfo : ISerializable<JsonObject>
    {
        public int taskId { get; set; }

        public QuestType type { get; set; }

        public List<QuestTask> tasks { get; set; }

        public List<QuestReward> rewards { get; set; }

        public long time { get; set; }

        public int questGiver { get; set; }

        public QuestState state { get; set; }

        /// <summary>
        /// The current player holds every item the quest asks for.
        /// </summary>
        public bool ready
        {
            // An empty task list is always ready, because TrueForAll holds when there are no
            // elements. A task needing 3 of an item while the player holds 2 makes the quest not
            // ready.
            get { return tasks.TrueForAll(t => Player.Current.Items.ItemCount(t.itemID) >= t.itemCount); }
        }

        /// <summary>
        /// The current player's gems cover the items still missing.
        /// </summary>
        public bool IsBuyable
        {
            // Compares the hard price that GetShortageHardPrice gives for the task items with the
            // gem count; an equal amount still counts as buyable.
            get { return Payment.GetShortageHardPrice(tasks.ConvertAll(t => t.Item)) <= Player.Current.Items.Gems.Count; }
        }

        /// <summary>
        /// Both lists start empty, so ready, Serialize and the Clear calls in Deserialize can run
        /// on a quest that was never filled.
        /// </summary>
        public QuestInfo()
        {
            tasks = new List<QuestTask>();
            rewards = new List<QuestReward>();
        }

        public JsonObject Serialize()
        {
            var savedTasks = new JsonArray();
            foreach (var task in tasks)
                savedTasks.Add(new JsonObject { { "i", task.itemID }, { "c", task.itemCount } });
            var savedRewards = new JsonArray();
            foreach (var reward in rewards)
                savedRewards.Add(new JsonObject { { "i", reward.itemID }, { "c", reward.itemCount }, { "v", (int) reward.visibility } });
            return new JsonObject
            {
                { "id", taskId }, { "type", (int) type }, { "t", savedTasks }, { "r", savedRewards },
                { "time", time }, { "g", questGiver }
            };
        }

        public void Deserialize(JsonObject _data)
        {
            // Missing keys fall back to 0, so an empty object gives task 0 of type Order, the
            // first QuestType.
            taskId = _data.Get("id", 0);
            type = (QuestType) _data.Get("type", 0);
            time = _data.Get("time", 0L);
            questGiver = _data.Get("g", 0);
            // The lists are cleared rather than replaced, so a quest deserialized twice holds only
            // the second data.
            tasks.Clear();
            // Each element is cast to JsonObject, which matches what Serialize writes and what
            // MiniJson produces for JSON objects.
            foreach (JsonObject task in _data.Get<JsonArray>("t"))
                tasks.Add(new QuestTask { itemID = task.Get("i", 0), itemCount = task.Get("c", 0) });
            rewards.Clear();
            foreach (JsonObject reward in _data.Get<JsonArray>("r"))
                rewards.Add(new QuestReward { itemID = reward.Get("i", 0), itemCount = reward.Get("c", 0), visibility = (QuestRewardVisibility) reward.Get("v", 0) });
        }
    }
}
