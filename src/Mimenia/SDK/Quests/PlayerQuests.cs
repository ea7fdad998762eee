/*
 * Answers quest state questions for a player from its QuestsStory, by quest id.
 */
namespace Mimenia.SDK.Quests
{
    /// <summary>
    /// The player's story quests from QuestDatabase, by id: begun (playing) or complete.
    /// </summary>
    public class PlayerQuests
    {
        public QuestsStory QuestsStory { get; private set; }

        public PlayerQuests()
        {
            QuestsStory = new QuestsStory();
        }

        public bool IsComplete(DatabaseEntry _quest)
        {
            // A null quest is never complete or playing.
            return _quest != null && QuestsStory.GetState(_quest.id) == QuestsStory.State.Complete;
        }

        public bool IsPlayingOrComplete(DatabaseEntry _quest)
        {
            return _quest != null && IsPlayingOrComplete(_quest.id);
        }

        public bool IsPlayingOrComplete(int _questId)
        {
            // Any state other than None counts, so a quest that has begun passes as well as a
            // finished one.
            return QuestsStory.GetState(_questId) != QuestsStory.State.None;
        }
    }
}
