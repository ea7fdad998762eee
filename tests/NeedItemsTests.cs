/*
 * Drives the windows that list needed items, and the purchase of the locked hill area. Rows
 * flattens a window into "id:count" strings taken from both row prefabs; buy rows read
 * held/needed. A shortage routes through the gem offer window: accepting it buys the missing goods
 * and lets the waiting window or purchase go on, while closing it leaves everything unpaid. The
 * hill tests also watch the gate's mode and the cover entity, which follow the area's lock state.
 */
using System.Collections.Generic;
using Mimenia.SDK;
using Mimenia.SDK.Entities;
using Mimenia.SDK.GUI;
using Mimenia.SDK.Items;
using Mimenia.SDK.Plugins;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Stations;

/// <summary>
/// Need-item windows and buying the hill through UIExtendAreaInterface.
/// </summary>
public class NeedItemsTests
{
    const int Coins = 1, Gems = 2, Wheat = 4, Flour = 5;

    static bool OkActive(UINeedItem _window)
    {
        // Reads the SpriteToggle state on the ok button, not the Button itself.
        return ((Button) _window.Get("okButton")).GetComponent<SpriteToggle>().Active;
    }

    static List<string> Rows(Component _window)
    {
        var rows = new List<string>();
        foreach (var row in _window.GetComponentsInChildren<ClickableItemPrefab>())
            rows.Add(row.myId + ":" + row.countText.text);
        foreach (var row in _window.GetComponentsInChildren<BuyItemPrefab>())
            rows.Add(((Item) row.Get("item")).id + ":" + ((Text) row.Get("countText")).text);
        return rows;
    }

    /// <summary>
    /// Returns the switcher on the first object that carries an EntityModeSwitcherArea, or null if
    /// there is none.
    /// </summary>
    static EntityModeSwitcher Gate()
    {
        foreach (var go in Engine.GameObjects)
            if (go.GetComponent<EntityModeSwitcherArea>() != null)
                return go.GetComponent<EntityModeSwitcher>();
        return null;
    }

    static Area Hill()
    {
        // The hill is looked up by a point inside it; the cottage at (32, 0, 12) belongs to the
        // same area, as the highlight shows.
        return AreaManager.FindArea(new Vector3(30, 0, 10));
    }

    [Fact]
    public void ShowListsItemsWithCountsAndOkCloses()
    {
        Town.Start();

        UINeedItem.Show(new List<Item> { new Item(Wheat, 2), new Item(Flour, 3) }, "", StatisticTag.QUEST, null);
        var window = Town.Window<UINeedItem>();

        Assert.True(window.IsOpened);
        Assert.Equal(new[] { "4:2", "5:3" }, Rows(window));
        Press(window, "okButton");
        Assert.False(window.IsOpened);
    }

    [Fact]
    public void BuyListOkIsActiveOnlyWhenEveryItemIsHeldAndBuyingAShortageRefreshesIt()
    {
        var items = Town.Start().Items;
        var window = Town.Window<UINeedBuyItem>();

        window.SetItems(new List<Item> { new Item(Wheat, 6) }, StatisticTag.QUEST, null);
        Assert.True(window.IsOpened);
        Assert.True(OkActive(window));

        window.SetItems(new List<Item> { new Item(Wheat, 4), new Item(Flour, 2) }, StatisticTag.QUEST, null);
        Assert.False(OkActive(window));
        // Wheat is covered (6 held, 4 needed) but flour is not, so ok stays inactive.
        Assert.Equal(new[] { "4:6/4", "5:0/2" }, Rows(window));
        var flourRow = window.GetComponentsInChildren<BuyItemPrefab>()[1];
        Assert.True(((Button) flourRow.Get("buyButton")).gameObject.activeSelf);

        Press(flourRow, "buyButton");
        var offer = Town.Window<UINeedResourcesInterface>();
        Assert.True(offer.IsOpened);
        Press(offer, "acceptButton");

        Assert.Equal(2, items.ItemCount(Flour));
        Assert.True(OkActive(window));
        // Accepting the offer refreshes the waiting window: flour now reads 2/2 and ok turns
        // active.
        Assert.Equal(new[] { "4:6/4", "5:2/2" }, Rows(window));
    }

    [Fact]
    public void ATapOnABuildingOnTheHillShowsItsLevelThenBuysTheHillWithEnough()
    {
        var player = Town.Start();
        var cover = player.Entities.GetEntity("zone_cover");
        var cottage = player.Entities.Create(EntityDatabase.instance["cottage"], new Vector3(32, 0, 12));
        var gate = Gate();
        var hill = Hill();

        // Below its level the hint shows and the hill stays highlighted until the hint hides.
        Map.Tap(cottage.ViewGameObject);
        Assert.False(Town.Window<UIExtendAreaInterface>().IsOpened);
        Assert.Equal("Reach level 5 first", SoaringText.instance.Message);
        Assert.True(hill.Highlight.activeSelf);
        Engine.Advance(2.1f);
        Assert.Null(SoaringText.instance.Message);
        // After about two seconds the hint clears and the highlight goes with it.
        Assert.False(hill.Highlight.activeSelf);

        player.level = 5;
        Map.Tap(cottage.ViewGameObject);
        var window = Town.Window<UIExtendAreaInterface>();
        Assert.True(window.IsOpened);
        Assert.Equal(("New land", "Buy this land to build on it"), (((Text) window.Get("titleText")).text, ((Text) window.Get("descriptionText")).text));
        // The hill's price of 100 coins and 4 wheat is set against the 200 coins and 6 wheat held.
        Assert.Equal(new[] { "1:200/100", "4:6/4" }, Rows(window));
        Assert.True(OkActive(window));

        Press(window, "okButton");

        Assert.True(hill.Unlocked);
        Assert.False(window.IsOpened);
        Assert.Equal((100, 2), (player.Items.ItemCount(Coins), player.Items.ItemCount(Wheat)));
        // Unlocking switches the gate to mode 1 and destroys the cover, which also removes it from
        // the entity list.
        Assert.Equal(1, gate.Mode);
        Assert.True(cover.IsDestroyed);
        Assert.Null(player.Entities.GetEntity("zone_cover"));
    }

    [Fact]
    public void BuyingTheAreaWithTooFewOffersTheShortageForGems()
    {
        var player = Town.Start();
        player.level = 5;
        var hill = Hill();
        hill.ItemPrice = new List<Item> { new Item(Coins, 100), new Item(Wheat, 10) };

        UIExtendAreaInterface.Show(hill);
        // 10 wheat against 6 held leaves ok inactive, yet pressing it still opens the gem offer
        // for the 4 missing.
        Assert.False(OkActive(Town.Window<UIExtendAreaInterface>()));
        Press(Town.Window<UIExtendAreaInterface>(), "okButton");
        var offer = Town.Window<UINeedResourcesInterface>();
        Assert.Equal("4:4", offer.Shortage[0].id + ":" + offer.Shortage[0].Count);
        Assert.False(hill.Unlocked);

        Press(offer, "closeButton");
        Assert.False(hill.Unlocked);
        // Closing the offer takes nothing: coins, wheat and all 20 gems stay.
        Assert.Equal((200, 6, 20), (player.Items.ItemCount(Coins), player.Items.ItemCount(Wheat), player.Items.ItemCount(Gems)));

        Press(Town.Window<UIExtendAreaInterface>(), "okButton");
        int gemPrice = offer.GemPrice;
        Press(offer, "acceptButton");
        Assert.True(hill.Unlocked);
        Assert.False(Town.Window<UIExtendAreaInterface>().IsOpened);
        // Accepting buys the 4 wheat with gems and then pays the whole price, leaving 100 coins
        // and no wheat.
        Assert.Equal((100, 0, 20 - gemPrice), (player.Items.ItemCount(Coins), player.Items.ItemCount(Wheat), player.Items.ItemCount(Gems)));
    }

    [Fact]
    public void ALockingCallLeavesTheCoverAndADisabledGateIgnoresUnlocks()
    {
        var player = Town.Start();
        var cover = player.Entities.GetEntity("zone_cover");
        var gate = Gate();
        var hill = Hill();

        gate.Mode = 1;
        hill.Set(false, true);
        // Locking resets the gate to mode 0 and keeps the cover.
        Assert.Equal(0, gate.Mode);
        Assert.False(cover.IsDestroyed);

        gate.GetComponent<EntityModeSwitcherArea>().enabled = false;
        hill.Set(true, true);
        // With its switcher area disabled the gate ignores the unlock, though the cover is still
        // destroyed.
        Assert.Equal(0, gate.Mode);
        Assert.True(cover.IsDestroyed);
    }
}
