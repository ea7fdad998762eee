/*
 * Checks the warehouse upgrade. The window opens for a storage, or for an item or list that would
 * not fit. The two-part price of shovels and coins is paid directly or the shortage is bought for
 * gems, a count-up is shown after upgrading, and at the last size no upgrade remains. A fresh town
 * has 6 of 50 used, 200 coins, 20 gems and no shovels, and the numbers below depend on that.
 */
using System.Collections.Generic;
using Mimenia.SDK.GUI;
using Mimenia.SDK.Items;
using Mimenia.SDK.Plugins;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The warehouse: UIExtendStorageInterface, Storage's levels and UINewStorage.
/// </summary>
public class StorageTests
{
    const int Coins = 1, Gems = 2, Wheat = 4, Shovel = 7;

    /// <summary>
    /// Every test reads the one window instance kept by GUIManager.
    /// </summary>
    static UIExtendStorageInterface Window()
    {
        return GUIManager.Instance.GetWindow<UIExtendStorageInterface>();
    }

    /// <summary>
    /// Reads a Text child by field name, from a window or from a list row.
    /// </summary>
    static string Label(object _window, string _field)
    {
        return ((Text) _window.Get(_field)).text;
    }

    [Fact]
    public void ShowForAStorageAnItemAndAList()
    {
        var player = Town.Start();
        var window = Window();

        UIExtendStorageInterface.Show(new Storage(player.Items));
        Assert.True(window.IsOpened);
        Assert.Equal(("Warehouse", "Upgrade the warehouse to 75"), (Label(window, "storeName"), Label(window, "text")));
        Assert.Equal("6/50", Label(window.Get("progressBar"), "text"));
        // There are two price rows, one for shovels and one for coins.
        Assert.Equal(2, window.GetComponentsInChildren<BuyItemPrefab>().Length);
        // The tick is off because the shovels in the price are not held.
        Assert.False(((SpriteToggle) window.Get("extendButtonTick")).Active);
        window.Close();

        // 44 wheat fits exactly, since 6 + 44 = 50, so no window opens.
        UIExtendStorageInterface.Show(new Item(Wheat, 44));
        Assert.False(window.IsOpened);
        UIExtendStorageInterface.Show(new Item(Coins, 1000));
        Assert.False(window.IsOpened);
        // 40 wheat and 5 shovels make 6 + 45 = 51, one over the size, so the window opens.
        UIExtendStorageInterface.Show(new List<Item> { new Item(Wheat, 40), new Item(Shovel, 5) });
        Assert.True(window.IsOpened);
    }

    [Fact]
    public void ExtendWithThePriceHeldUpgradesAndCountsUpTheNewSize()
    {
        var player = Town.Start();
        player.Items.AddItem(Shovel, 2, null, StatisticTag.GAME);
        UIExtendStorageInterface.Show(new Item(Wheat, 50));
        // With 2 shovels and 200 coins held, the tick shows the price is covered.
        Assert.True(((SpriteToggle) Window().Get("extendButtonTick")).Active);

        ((Button) Window().Get("extendButton")).onClick.Invoke();

        var shown = GUIManager.Instance.GetWindow<UINewStorage>();
        Assert.False(Window().IsOpened);
        Assert.True(shown.IsOpened);
        // The upgrade spent both shovels and 100 of the 200 coins.
        Assert.Equal((75, 100, 0), (player.Items.StorageSize, player.Items.ItemCount(Coins), player.Items.ItemCount(Shovel)));
        Engine.Advance(0.5f);
        int midway = int.Parse(Label(shown, "sizeText"));
        // The shown size counts up over time; half a second in, it lies strictly between the old
        // and new sizes.
        Assert.InRange(midway, 51, 74);
        Engine.Advance(1f);
        Assert.Equal("75", Label(shown, "sizeText"));
        UIExtendStorageInterface.Show(new Storage(player.Items));
        Assert.Equal("Upgrade the warehouse to 100", Label(Window(), "text"));
    }

    [Fact]
    public void ExtendWithoutThePriceBuysTheShortageOrOpensTheBank()
    {
        var player = Town.Start();
        UIExtendStorageInterface.Show(new Storage(player.Items));
        ((Button) Window().Get("extendButton")).onClick.Invoke();
        var offer = GUIManager.Instance.GetWindow<UINeedResourcesInterface>();
        // The shortage is the 2 missing shovels.
        Assert.Equal("7:2", offer.Shortage[0].id + ":" + offer.Shortage[0].Count);

        // Closing the offer opens the bank on its gem page and leaves the size at 50.
        Stations.Press(offer, "closeButton");
        var bank = GUIManager.Instance.GetWindow<UIBank>();
        Assert.True(bank.IsOpened);
        Assert.Equal(Gems, bank.Page);
        Assert.Equal(50, player.Items.StorageSize);
        bank.Close();

        UIExtendStorageInterface.Show(new Storage(player.Items));
        ((Button) Window().Get("extendButton")).onClick.Invoke();
        int gemPrice = offer.GemPrice;
        Stations.Press(offer, "acceptButton");
        // Accepting buys the shovels with gems and then upgrades, still spending 100 coins.
        Assert.Equal((75, 100, 0, 20 - gemPrice), (player.Items.StorageSize, player.Items.ItemCount(Coins),
            player.Items.ItemCount(Shovel), player.Items.ItemCount(Gems)));
        Assert.True(GUIManager.Instance.GetWindow<UINewStorage>().IsOpened);
    }

    [Fact]
    public void BuyingAPriceRowShowsWhatIsHeldAfter()
    {
        Town.Start();
        UIExtendStorageInterface.Show(new Item(Wheat, 50));
        var shovels = Window().GetComponentsInChildren<BuyItemPrefab>()[0];
        // The row's buy button goes through the same shortage offer; once bought, the row reads
        // 2/2 and the tick turns on.
        Stations.Press(shovels, "buyButton");
        Stations.Press(GUIManager.Instance.GetWindow<UINeedResourcesInterface>(), "acceptButton");
        Assert.Equal(("2/2", true), (Label(shovels, "countText"), ((SpriteToggle) Window().Get("extendButtonTick")).Active));
    }

    [Fact]
    public void TheLastLevelOffersNoUpgrade()
    {
        var items = Town.Start().Items;
        var storage = new Storage(items);
        items.AddItem(Shovel, 6, null, StatisticTag.GAME);
        // Coins reach 400, enough for both upgrades.
        items.AddItem(Coins, 200, null, StatisticTag.GAME);

        Assert.True(storage.TryUpgrade());
        Assert.True(storage.TryUpgrade());
        // At the last size NextSize equals Size.
        Assert.Equal((100, 100), (storage.Size, storage.NextSize));
        Assert.Empty(storage.UpgradePrice());
        Assert.False(storage.TryUpgrade());
        // The two upgrades used all 6 shovels and 400 coins, so the second cost 4 shovels and 300
        // coins. The refused upgrade took nothing.
        Assert.Equal((100, 0, 0), (storage.Size, items.ItemCount(Shovel), items.ItemCount(Coins)));
        UIExtendStorageInterface.Show(new Item(Wheat, 100));
        // At the last size even 100 wheat opens no upgrade window.
        Assert.False(Window().IsOpened);
    }
}
