using Mimenia.SDK;
using Mimenia.SDK.Plugins;
using UnityEngine;

/// <summary>
/// The goods the stations take, the board window's rows and the press of a window's button, for the deliveries tests.
/// </summary>
public static class Stations
{
    public const int Coins = 1, Gems = 2, Exp = 3, Fish = 30, Rope = 31;

    public static void GiveGoods(Player _player, int _count = 20)
    {
        _player.Items.AddItem(Fish, _count, null, StatisticTag.GAME);
        _player.Items.AddItem(Rope, _count, null, StatisticTag.GAME);
    }

    /// <summary>
    /// The row of _slot in the order board's window.
    /// </summary>
    public static MonoBehaviour Order(int _slot)
    {
        return ((GUIList) Town.Window<UIBoardInterface>().Get("ordersList")).entries[_slot];
    }

    public static void Press(object _window, string _button)
    {
        ((Component) _window.Get(_button)).GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
    }
}
