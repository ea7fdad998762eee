namespace Mimenia.SDK.SocialPlatforms
{
    /// <summary>
    /// A story quest of QuestDatabase.
    /// </summary>
    public class QuestData : DatabaseEntry
    {
    }
}
