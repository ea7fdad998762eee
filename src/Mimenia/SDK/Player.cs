using System;
using Mimenia.SDK.Entities;
using Mimenia.SDK.Items;
using Mimenia.SDK.Plugins;
using Mimenia.SDK.Quests;
using UnityEngine;

namespace Mimenia.SDK
{
    /// <summary>
    /// The player: level, items, the town's entities and the task list. Experience counts within
    /// the current level; reaching the level's threshold spends it and raises the level.
    /// </summary>
    public class Player : MonoBehaviour
    {
        public static Player Current { get; set; }

        public int level = 1;

        public PlayerItems Items { get; private set; }

        public EntitiesController Entities { get; private set; }

        public PlayerTasks Tasks { get; private set; }

        public event Action<Player> OnLevelUp;

        void Awake()
        {
            Current = this;
            Items = new PlayerItems(this);
            Entities = new EntitiesController(this);
            Tasks = new PlayerTasks(this);
            Items.ItemsUpdatedEvent += OnItemsUpdated;
        }

        void Update()
        {
            Entities.Update(Time.deltaTime);
        }

        public bool IsCurrent()
        {
            return Current == this;
        }

        private void OnItemsUpdated(int _id, int _delta, StatisticTag _tag)
        {
            if (_id != ItemDatabase.instance.expId || _delta <= 0)
                return;
            var levels = PlayerExperience.instance.levels;
            while (levels.IsInRange(level - 1) && Items.ItemCount(_id) >= levels[level - 1].experience)
            {
                Items.RemoveItem(_id, levels[level - 1].experience, null, StatisticTag.EXPERIENCE);
                level++;
                if (OnLevelUp != null)
                    OnLevelUp(this);
                PlayerExperience.RaiseLevelUp();
            }
        }

        #region Save

        public JsonObject Serialize()
        {
            return new JsonObject
            {
                { "level", level },
                { "items", Items.Serialize() },
                { "entities", Entities.Serialize() },
                { "tasks", Tasks.Serialize() }
            };
        }

        public void Deserialize(JsonObject _data)
        {
            level = _data.Get("level", 1);
            Items.Deserialize(_data.Get<JsonObject>("items"));
            Tasks.Deserialize(_data.Get<JsonArray>("tasks"));
            Entities.Deserialize(_data.Get<JsonArray>("entities"));
        }

        #endregion
    }
}
