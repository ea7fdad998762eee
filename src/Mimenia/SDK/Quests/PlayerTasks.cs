using System.Collections.Generic;

namespace Mimenia.SDK.Quests
{
    /// <summary>
    /// The player's open quests. Callers exchange the items; these calls keep the list.
    /// </summary>
    public class PlayerTasks
    {
        public Player Player { get; private set; }

        public List<QuestInfo> Active { get; private set; }

        public int CompletedCount { get; private set; }

        public int RejectedCount { get; private set; }

        public PlayerTasks(Player _player)
        {
            Player = _player;
            Active = new List<QuestInfo>();
        }

        public QuestInfo AddQuest(TaskData _task)
        {
            var quest = _task.Generate();
            Active.Add(quest);
            return quest;
        }

        /// <summary>
        /// A quest saved while its rejection's wait runs (its time set) is not open again.
        /// </summary>
        public QuestInfo AddQuest(JsonObject _saved)
        {
            if (_saved == null)
                return null;
            var quest = new QuestInfo();
            quest.Deserialize(_saved);
            if (quest.time <= 0)
                Active.Add(quest);
            return quest;
        }

        /// <summary>
        /// The task can make a quest now: some good it asks for is open at the player's level.
        /// </summary>
        public bool GotPremade(TaskData _task)
        {
            return _task != null && _task.RequestList.Items.Exists(t => t.Level <= Player.level);
        }

        public void QuestComplete(QuestInfo _quest)
        {
            _quest.state = QuestState.Complete;
            if (Active.Remove(_quest))
                CompletedCount++;
        }

        /// <summary>
        /// False when the quest is not open.
        /// </summary>
        public bool QuestReject(QuestInfo _quest)
        {
            if (!Active.Remove(_quest))
                return false;
            RejectedCount++;
            return true;
        }

        public void QuestCancel(QuestInfo _quest)
        {
            Active.Remove(_quest);
        }
    }
}
