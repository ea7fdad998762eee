namespace Mimenia.SDK.Items
{
    /// <summary>
    /// How PlayerItems adds items: the first three respect the storage limit, the rest add
    /// regardless (storage puts a prize into the storage however full it is).
    /// </summary>
    public enum ProcessMethod
    {
        CheckLimits,
        Reject,
        Return,
        storage,
        NoCheck,
        Force,
        ForcedAdd,
        Instant,
        Silent
    }
}
