namespace Mimenia.SDK.Tools
{
    /// <summary>
    /// Facing of a map tile.
    /// </summary>
    public enum Direction
    {
    }
}
