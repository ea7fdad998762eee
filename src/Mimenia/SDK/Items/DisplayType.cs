/*
 * How an item change's effect is shown; PlayerItems uses Hidden for silent additions.
 */
namespace Mimenia.SDK.Items
{
    public enum DisplayType
    {
        Normal,
        Hidden,
        Drop,
        DoNotShow,
        Popup
    }
}
