namespace Mimenia.SDK.SocialPlatforms
{
    /// <summary>
    /// A story quest of QuestDatabase.
    /// </summary>
    public class QuestData : DatabaseEntry
    {
        /// <summary>
        /// The player level the quest waits for.
        /// </summary>
        public int Level = 1;
    }
}
