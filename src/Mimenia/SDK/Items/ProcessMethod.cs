namespace Mimenia.SDK.Items
{
    /// <summary>
    /// How PlayerItems adds items: the first four respect the storage limit, the rest add
    /// regardless.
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
