namespace Mimenia.SDK.Items
{
    /// <summary>
    /// Price and bonus sprites of the shop.
    /// </summary>
    public enum SpritesEnum
    {
        People
    }
}
