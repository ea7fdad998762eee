/*
 * The kinds of quest; QuestInfo saves the kind's number, with Order as 0.
 */
namespace Mimenia.SDK.Quests
{
    public enum QuestType
    {
        Order,
        Boat,
        Train,
        Story
    }
}
