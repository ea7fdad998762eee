/*
 * Whether a quest is still running or finished.
 */
namespace Mimenia.SDK.Quests
{
    public enum QuestState
    {
        Active,
        Complete
    }
}
