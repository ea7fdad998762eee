using System;
using System.Collections.Generic;
using Mimenia.SDK.SocialPlatforms;

namespace Mimenia.SDK.Quests
{
    /// <summary>
    /// The story line: which quests have begun and which are done.
    /// </summary>
    public class QuestsStory
    {
        public enum State
        {
            None,
            Playing,
            Complete
        }

        readonly Dictionary<int, State> states = new Dictionary<int, State>();

        public event Action OnBegin;

        /// <summary>
        /// Hands the quest that begins to whoever shows something for it.
        /// </summary>
        public event Action<QuestActionsOrder> OnOrder;

        public State GetState(int _questId)
        {
            State state;
            return states.TryGetValue(_questId, out state) ? state : State.None;
        }

        /// <summary>
        /// A quest already begun or done is not begun again.
        /// </summary>
        public void Begin(DatabaseEntry _quest)
        {
            if (GetState(_quest.id) != State.None)
                return;

            states[_quest.id] = State.Playing;
            OnBegin.Execute();
            OnOrder.Execute(new QuestActionsOrder { OwnerQuest = (QuestData) _quest });
        }

        /// <summary>
        /// Begins each story quest whose level the player has.
        /// </summary>
        public void BeginReached(int _level)
        {
            foreach (QuestData quest in QuestDatabase.Instance.entries)
                if (quest.Level <= _level)
                    Begin(quest);
        }

        public void ForceCompleteQuest(DatabaseEntry _quest)
        {
            if (_quest != null)
                states[_quest.id] = State.Complete;
        }
    }
}
