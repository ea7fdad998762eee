/*
 * Whether a quest reward is shown; QuestInfo saves it as 0 or 1.
 */
namespace Mimenia.SDK.Quests
{
    public enum QuestRewardVisibility
    {
        Normal,
        Hidden
    }
}
