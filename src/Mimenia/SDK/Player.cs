using System;
using Mimenia.SDK.Entities;
using Mimenia.SDK.Items;
using Mimenia.SDK.Plugins;
using Mimenia.SDK.Quests;
using Mimenia.SDK.Tools;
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

        public PlayerQuests Quests { get; private set; }

        #region Loading and days

        /// <summary>
        /// The player whose town is shown.
        /// </summary>
        public static Player Active
        {
            get { return Current; }
        }

        public static event Action<Player, bool> OnAfterLoaded;

        public bool Loaded { get; private set; }

        /// <summary>
        /// Day of the save that was loaded, and the day of the last load or save in this session.
        /// </summary>
        private long savedDay, loadDay, checkDay;

        private static long Today
        {
            get { return Clocks.time / 86400; }
        }

        /// <summary>
        /// The save was written on an earlier day than it was loaded.
        /// </summary>
        public bool IsDateChanged
        {
            get { return savedDay != loadDay; }
        }

        /// <summary>
        /// The date changed while the game ran, since it was loaded or last saved.
        /// </summary>
        public bool IsDateChangedNow
        {
            get { return checkDay != Today; }
        }

        #endregion

        void Awake()
        {
            Current = this;
            Items = new PlayerItems(this);
            Entities = new EntitiesController(this);
            Tasks = new PlayerTasks(this);
            Quests = new PlayerQuests();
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
            var data = new JsonObject
            {
                { "t", Clocks.time },
                { "level", level },
                { "items", Items.Serialize() },
                { "entities", Entities.Serialize() },
                { "tasks", Tasks.Serialize() }
            };
            checkDay = Today;
            return data;
        }

        public void Deserialize(JsonObject _data)
        {
            loadDay = checkDay = Today;
            savedDay = _data.Get("t", Clocks.time) / 86400;
            level = _data.Get("level", 1);
            Items.Deserialize(_data.Get<JsonObject>("items"));
            Tasks.Deserialize(_data.Get<JsonArray>("tasks"));
            Entities.Deserialize(_data.Get<JsonArray>("entities"));
            var first = !Loaded;
            Loaded = true;
            if (OnAfterLoaded != null)
                OnAfterLoaded(this, first);
        }

        #endregion
    }
}
