namespace Mimenia.SDK
{
    /// <summary>
    /// The town's walking units; the town here has none.
    /// </summary>
    public class UnitDatabase : Database
    {
    }
}
