/*
 * The item database adds typed lookup and the ids of three special items, which Load can set from
 * top-level JSON keys.
 */
using Mimenia.SDK.Items;

public class ItemDatabase : Database
{
    public int basicCurrencyId;
    public int bankCurrencyId;
    public int expId;

    public static ItemDatabase instance
    {
        get { return DataManager.items; }
    }

    public new ItemData this[int id]
    {
        // Returns null when no record has the id or when that record is not ItemData.
        get { return base[id] as ItemData; }
    }

    public ItemData basicCurrency
    {
        get { return this[basicCurrencyId]; }
    }

    public ItemData bankCurrency
    {
        get { return this[bankCurrencyId]; }
    }

    public ItemData exp
    {
        get { return this[expId]; }
    }

    public override string GetCategory(byte _index)
    {
        // Names the category by its ItemCategory value; a byte with no named value prints as its
        // number.
        return ((ItemCategory) _index).ToString();
    }
}
