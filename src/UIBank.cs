using Mimenia.SDK.GUI;
using Mimenia.SDK.Plugins;

/// <summary>
/// The bank window; its page is the currency on sale.
/// </summary>
public class UIBank : WindowBase
{
    public int Page { get; private set; }

    public StatisticTag Tag { get; private set; }

    public static void ShowPage(int _currencyId, StatisticTag _tag = StatisticTag.None)
    {
        var bank = GUIManager.Instance.OpenWindow<UIBank>();
        bank.Page = _currencyId;
        bank.Tag = _tag;
    }
}
