/// <summary>
/// The story quests; the data here has none yet.
/// </summary>
public class QuestDatabase : Database
{
    public static QuestDatabase Instance
    {
        get { return DataManager.quests; }
    }
}
