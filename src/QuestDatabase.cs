using Mimenia.SDK.SocialPlatforms;

/// <summary>
/// The story quests; the data here has none yet.
/// </summary>
public class QuestDatabase : Database
{
    public static QuestDatabase Instance
    {
        get { return DataManager.quests; }
    }

    public new QuestData this[int id]
    {
        get { return base[id] as QuestData; }
    }
}
