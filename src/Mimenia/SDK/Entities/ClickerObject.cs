namespace Mimenia.SDK.Entities
{
    /// <summary>
    /// The tappable part of a townsman's view; windows that show a copy of it switch it off.
    /// </summary>
    public class ClickerObject : ClickerObjectBase
    {
    }
}
