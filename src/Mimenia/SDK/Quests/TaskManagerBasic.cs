using System;
using System.Collections.Generic;
using Mimenia.SDK.Entities;
using UnityEngine;

namespace Mimenia.SDK.Quests
{
    /// <summary>
    /// A player's component that keeps a few quests from one task generator active, refilling a
    /// slot when its quest is completed.
    /// </summary>
    public class TaskManagerBasic : MonoBehaviour
    {
        public class QuestList : List<QuestInfo>
        {
        }

        public int Generator;
        public int QuestCount = 3;
        public int RequiredLevel = 1;

        public event Action OnUpdate;

        public Player Player { get; private set; }
        public QuestList ActiveQuests { get; private set; }

        public bool IsAvailable
        {
            get { return Player.level >= RequiredLevel; }
        }

        void Awake()
        {
            Player = GetComponent<Player>();
            ActiveQuests = new QuestList();
            PlayerData.SerializationSubscribe("desk", Save, Load);
        }

        /// <summary>
        /// Its own player's quests are saved and restored here.
        /// </summary>
        JsonObject Save(Player _player)
        {
            if (_player != Player)
                return null;
            var quests = new JsonArray();
            foreach (var quest in ActiveQuests)
                quests.Add(quest.Serialize());
            return new JsonObject { { "q", quests } };
        }

        void Load(Player _player, JsonObject _data)
        {
            if (_player != Player || _data == null)
                return;
            ActiveQuests.Clear();
            foreach (JsonObject quest in _data.Get<JsonArray>("q"))
                ActiveQuests.Add(Player.Tasks.AddQuest(quest));
            OnUpdate.Execute();
        }

        void Start()
        {
            Refresh();
        }

        /// <summary>
        /// Completed quests stay listed until Refresh replaces them.
        /// </summary>
        public void Refresh()
        {
            if (!IsAvailable)
                return;

            ActiveQuests.RemoveAll(q => q.state == QuestState.Complete);
            while (ActiveQuests.Count < QuestCount)
                ActiveQuests.Add(Player.Tasks.AddQuest(TaskDatabase.instance[Generator]));
            OnUpdate.Execute();
        }
    }
}
