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

        public static event Action<Player> OnLevelUp;

        public PlayerQuests Quests { get; private set; }

        #region Visits and social

        private static Player active;

        /// <summary>
        /// The player whose town is shown: the current one unless a friend's town is visited.
        /// Setting it announces the change.
        /// </summary>
        public static Player Active
        {
            get { return active != null ? active : Current; }
            set
            {
                active = value;
                if (OnActiveChanged != null)
                    OnActiveChanged(Active);
            }
        }

        public static event Action<Player> OnActiveChanged;

        /// <summary>
        /// A player's save was loaded; true on its first load.
        /// </summary>
        public static event Action<Player, bool> OnLoaded;
        public static event Action<Player, bool> OnAfterLoaded;

        /// <summary>
        /// A save is about to be loaded over the player.
        /// </summary>
        public static event Action<Player, JsonObject> OnBeforeLoad;

        /// <summary>
        /// The buildings on sale changed: raised on a level-up and when the shop has been looked at.
        /// </summary>
        public static Action NewBuildingListUpdate;

        /// <summary>
        /// The level from which Facebook is offered.
        /// </summary>
        public static int FBLevel = 5;

        public static bool FBAvailible
        {
            get { return Current != null && Current.level >= FBLevel; }
        }

        public string UserId { get; set; }

        public string IMEI
        {
            get { return Environment.MachineName; }
        }

        public bool Loaded { get; private set; }

        #endregion

        #region Day and hour checks

        /// <summary>
        /// When the save was written, when it was loaded, and when this session last saved (or loaded).
        /// </summary>
        private DateTime savedTime, loadTime, checkTime;

        private static DateTime Now
        {
            get { return DateTimeOffset.FromUnixTimeSeconds(Clocks.time).LocalDateTime; }
        }

        /// <summary>
        /// The save was written on an earlier day than it was loaded.
        /// </summary>
        public bool IsDateChanged
        {
            get { return savedTime.Date != loadTime.Date; }
        }

        /// <summary>
        /// The save was written the day before it was loaded: the player comes daily.
        /// </summary>
        public bool IsDaily
        {
            get { return savedTime.Date.AddDays(1) == loadTime.Date; }
        }

        /// <summary>
        /// The date changed while the game ran, since it was loaded or last saved.
        /// </summary>
        public bool IsDateChangedNow
        {
            get { return checkTime.Date != Now.Date; }
        }

        /// <summary>
        /// The hour's full hour came while the game was off, between the save and its load.
        /// </summary>
        public bool IsTimeReachedOffline(int _hour)
        {
            return IsHourBetween(_hour, savedTime, loadTime);
        }

        /// <summary>
        /// The hour's full hour came while the game ran, since it was loaded or last saved.
        /// </summary>
        public bool IsTimeReachedNow(int _hour)
        {
            return IsHourBetween(_hour, checkTime, Now);
        }

        private static bool IsHourBetween(int _hour, DateTime _from, DateTime _to)
        {
            DateTime mark = _from.Date.AddHours(_hour);
            if (mark <= _from)
                mark = mark.AddDays(1);
            return mark <= _to;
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
                Quests.QuestsStory.BeginReached(level);
                if (OnLevelUp != null)
                    OnLevelUp(this);
                PlayerExperience.RaiseLevelUp();
                NewBuildingListUpdate.Execute();
            }
        }

        #region Save

        /// <summary>
        /// The PlayerPrefs key of the kept save, which the help mail also sends.
        /// </summary>
        public const string SaveKey = "data_0";

        /// <summary>
        /// Unity pauses the app when it goes to the background, and may end it there: the player's own town is kept.
        /// </summary>
        void OnApplicationPause(bool _paused)
        {
            if (!_paused || !IsCurrent())
                return;
            PlayerPrefs.SetString(SaveKey, Serialize().ToJson());
            PlayerPrefs.Save();
        }

        void OnApplicationQuit()
        {
            OnApplicationPause(true);
        }

        public JsonObject Serialize()
        {
            var data = new JsonObject
            {
                { "level", level },
                { "uid", UserId },
                { "t", Clocks.time },
                { "items", Items.Serialize() },
                { "entities", Entities.Serialize() },
                { "storage", Items.StorageSize }
            };
            PlayerData.Serialize(this, data);
            checkTime = Now;
            return data;
        }

        public void Deserialize(JsonObject _data)
        {
            if (OnBeforeLoad != null)
                OnBeforeLoad(this, _data);
            level = _data.Get("level", 1);
            UserId = _data.Get("uid", UserId ?? Guid.NewGuid().ToString("N"));
            loadTime = checkTime = Now;
            savedTime = _data.ContainsKey("t") ? DateTimeOffset.FromUnixTimeSeconds(_data.Get("t", 0L)).LocalDateTime : loadTime;
            Items.Deserialize(_data.Get<JsonObject>("items"));
            Items.StorageSize = _data.Get("storage", Items.StorageSize);
            // Each holder of quests, such as the order board, restores its own.
            Tasks.Active.Clear();
            Entities.Deserialize(_data.Get<JsonArray>("entities"));
            PlayerData.Deserialize(this, _data);
            Quests.QuestsStory.BeginReached(level);
            bool first = !Loaded;
            Loaded = true;
            if (OnLoaded != null)
                OnLoaded(this, first);
            if (OnAfterLoaded != null)
                OnAfterLoaded(this, first);
        }

        #endregion
    }
}
