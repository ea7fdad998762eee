namespace Mimenia.SDK.Items
{
    /// <summary>
    /// Categories past HardCurrency are goods that gems can buy.
    /// </summary>
    public enum ItemCategory
    {
        None,
        Currency,
        Experience,
        HardCurrency,
        Goods,
        Tool
    }
}
