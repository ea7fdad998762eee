using Mimenia.SDK.SocialPlatforms;

namespace Mimenia.SDK
{
    /// <summary>
    /// A step of a story quest's actions.
    /// </summary>
    public class QuestActionsOrder
    {
        public QuestData OwnerQuest;
    }
}
