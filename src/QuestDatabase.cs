/*
 * A Database whose entries are created as QuestData. The indexer gives null when base[id] is not a
 * QuestData. Instance is DataManager's quests.
 */
using Mimenia.SDK.SocialPlatforms;

/// <summary>
/// The story quests.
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

    protected override DatabaseEntry CreateEntry()
    {
        return new QuestData();
    }
}
