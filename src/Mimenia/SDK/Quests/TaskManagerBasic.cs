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
