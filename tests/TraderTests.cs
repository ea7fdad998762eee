/*
 * Tests that drive the trader through its festival window the way a player would, tapping boxes
 * and pressing buttons in windows that Town.Window returns. Open starts every test: it builds the
 * town, sets the clock, adds coins and taps the trader open. Pick, Load and Press (the last from
 * Stations) then work the storage picker and the load dialog. The tests cover buy prices, stock
 * slots and restocks, and the sell side's loading, sale, wait, speed-up and payout. They also
 * cover refusals, tab switching, and saves, including one in an older format.
 */
using System;
using System.Collections.Generic;
using Mimenia.SDK;
using Mimenia.SDK.GUI;
using Mimenia.SDK.Items;
using Mimenia.SDK.Plugins;
using Mimenia.SDK.Tools;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Stations;

public class TraderTests
{
    /// <summary>
    /// Item ids as the town's data numbers them; the sell picker lists them as Wheat, Milk, Shovel,
    /// not in id order.
    /// </summary>
    const int Coins = 1, Gems = 2, Wheat = 4, Shovel = 7, Milk = 12;

    /// <summary>
    /// Queries the window's children on every call, so a test always sees the boxes as they stand
    /// after its last tap.
    /// </summary>
    static FestivalBoxItem[] Boxes()
    {
        return Town.Window<UINewFestivalInterface>().GetComponentsInChildren<FestivalBoxItem>();
    }

    /// <summary>
    /// The start's town with coins to spend and the trader's window open on its Buy tab.
    /// </summary>
    static EntityTrader Open(out Player _player)
    {
        _player = Town.Start();
        // The trader's wait runs on the wall clock, its window on the game clock: both read now.
        Clocks.time = Clocks.ToTime(DateTime.UtcNow);
        // Three hundred coins so that the buys in these tests can be paid.
        _player.Items.AddItem(Coins, 300, null, StatisticTag.GAME);
        var trader = (EntityTrader) _player.Entities.GetEntity("trader");
        Map.Tap(trader.ViewGameObject);
        // One engine step runs after the tap, before any test reads the window.
        Engine.Step();
        return trader;
    }

    /// <summary>
    /// Taps the storage picker's row of the good _id.
    /// </summary>
    static void Pick(int _id)
    {
        // Invokes the button of every row whose item matches; if no row matches, nothing happens.
        foreach (var row in Town.Window<UINewStorage>().GetComponentsInChildren<ItemPrefab>())
            if (row.ItemId == _id)
                row.GetComponent<Button>().onClick.Invoke();
    }

    /// <summary>
    /// Loads _count of the good _id into sell slot _box through the picker.
    /// </summary>
    static void Load(int _box, int _id, int _count)
    {
        // A picked good starts at a count of one, so _count - 1 presses of up reach _count;
        // Load(0, Wheat, 2) presses up once.
        Boxes()[_box].OnTap();
        Pick(_id);
        var loader = UILoadGoods.Instance;
        for (int i = 1; i < _count; i++)
            Press(loader, "upButton");
        Press(loader, "sendOrder");
    }

    [Fact]
    public void BuySideListsMarkedUpStockSellsItAndBuysSlotsAndRestocksForGems()
    {
        var trader = Open(out var player);
        var items = player.Items;
        var stock = trader.Items;
        var first = stock[0];
        int price = trader.GetBuyPrice(first).Count;
        // The buy price lies between the basic price times the count and 20% above that, rounded.
        Assert.InRange(price, first.Data.BasicPrice * first.Count, Mathf.RoundToInt(first.Data.BasicPrice * first.Count * 1.2f));
        Assert.Equal(price.ToString(), ((Text) Boxes()[0].Get("priceText")).text);

        int coins = items.ItemCount(Coins), held = items.ItemCount(first.id);
        Boxes()[0].OnTap();
        Assert.Equal((coins - price, held + first.Count, true), (items.ItemCount(Coins), items.ItemCount(first.id), first.IsBought));
        // A second tap on a bought box charges nothing.
        Boxes()[0].OnTap();
        Assert.Equal(coins - price, items.ItemCount(Coins));

        // The last box buys a stock slot: one paid slot, and this test's start leaves 19 gems
        // afterwards.
        Boxes()[Boxes().Length - 1].OnTap();
        Assert.Equal((1, stock.Count, 19), (trader.BuyPaidSlotCount, trader.BuyItems, items.ItemCount(Gems)));
        // The action button restocks for gems: 19 becomes 14, so the restock costs five here, and
        // the bought item leaves the stock.
        Press(Town.Window<UINewFestivalInterface>(), "actionButton");
        Assert.Equal(14, items.ItemCount(Gems));
        Assert.DoesNotContain(first, trader.Items);

        // At a restock hour the next save finds the stock stale and renews it.
        var restocked = trader.Items[0];
        // A save before a restock hour keeps the very same stock object.
        player.Serialize();
        Assert.Same(restocked, trader.Items[0]);
        long time = Clocks.time;
        // Clocks.time is read as Unix seconds here; the new time is the next local day at the
        // first restock hour plus one minute, and the old time is put back afterwards.
        var now = DateTimeOffset.FromUnixTimeSeconds(time).LocalDateTime;
        Clocks.time = Clocks.ToTime(now.Date.AddDays(1).AddHours(trader.RestockHours[0]).AddMinutes(1));
        player.Serialize();
        Clocks.time = time;
        Assert.NotSame(restocked, trader.Items[0]);
    }

    [Fact]
    public void SellSideLoadsSellsWaitsSpeedsUpAndPaysOut()
    {
        var trader = Open(out var player);
        var items = player.Items;
        // The second tab is the sell side; its action button stays hidden while nothing is loaded.
        Town.Window<UINewFestivalInterface>().GetComponentsInChildren<TabItem>()[1].OnClick();
        Assert.False(((Button) Town.Window<UINewFestivalInterface>().Get("actionButton")).gameObject.activeSelf);

        // The picker lists a row for each good held. Up past the three milk held stops at three; down takes one off.
        items.AddItem(Milk, 3, null, StatisticTag.GAME);
        items.AddItem(Shovel, 6, null, StatisticTag.GAME);
        items.AddItem(Gems, 100, null, StatisticTag.GAME);
        Boxes()[0].OnTap();
        Assert.True(Town.Window<UINewStorage>().IsOpened);
        // Coins and gems get no row; only tradeable goods held are listed.
        Assert.Equal(new[] { Wheat, Milk, Shovel }, Array.ConvertAll(Town.Window<UINewStorage>().GetComponentsInChildren<ItemPrefab>(), r => r.ItemId));
        var loader = UILoadGoods.Instance;
        Pick(Milk);
        for (int i = 0; i < 4; i++)
            Press(loader, "upButton");
        Press(loader, "downButton");
        // Trace: picking starts at 1; four ups stop at the 3 held; one down gives 2 of 3.
        Assert.Equal("2/3", ((Text) loader.Get("itemLoadProgressText")).text);
        Press(loader, "sendOrder");
        // Sending the order closes the picker and puts two milk in the first slot.
        Assert.False(Town.Window<UINewStorage>().IsOpened);
        Assert.Equal("2", ((Text) Boxes()[0].Get("countText")).text);
        // What is loaded in one slot is not offered again in another; shovels stop at their category's five.
        // The slot between stays empty.
        Boxes()[2].OnTap();
        Pick(Milk);
        // Two of the three milk already sit in the first slot, so only one is offered here.
        Assert.Equal("1/1", ((Text) loader.Get("itemLoadProgressText")).text);
        Pick(Shovel);
        for (int i = 0; i < 8; i++)
            Press(loader, "upButton");
        // Six shovels are held but the category stops at five, so eight ups end at 5/5.
        Assert.Equal("5/5", ((Text) loader.Get("itemLoadProgressText")).text);
        Press(loader, "sendOrder");

        // The sale takes the loaded goods (milk 3 - 2 = 1, shovels 6 - 5 = 1), leaves one reward
        // per sold slot in slot order, priced by GetSellPrice, sends the trader away and closes
        // the window.
        Press(Town.Window<UINewFestivalInterface>(), "actionButton");
        int milk = trader.GetSellPrice(new Item(Milk, 2)).Count, shovels = trader.GetSellPrice(new Item(Shovel, 5)).Count;
        Assert.Equal((1, 1), (items.ItemCount(Milk), items.ItemCount(Shovel)));
        Assert.Equal(new[] { milk, shovels }, trader.Reward.ConvertAll(r => r.Count));
        Assert.False(trader.IsAvailable);
        Assert.False(Town.Window<UINewFestivalInterface>().IsOpened);

        // While the trader is away, a tap opens the wait window instead.
        Map.Tap(trader.ViewGameObject);
        var wait = Town.Window<UIProgressInterface>();
        Assert.True(wait.IsOpened);
        int gems = items.ItemCount(Gems), speedUp = trader.SellSpeedupPrice();
        // The speed-up costs SellSpeedupPrice in gems, brings the trader back and reopens its
        // window.
        Press(wait, "speedUpButton");
        Assert.Equal(gems - speedUp, items.ItemCount(Gems));
        Assert.True(trader.IsAvailable);
        Assert.True(Town.Window<UINewFestivalInterface>().IsOpened);

        int coins = items.ItemCount(Coins);
        // The first tap claims the milk reward; the shovel reward left then moves into the first
        // box.
        Boxes()[0].OnTap();
        // The reward left moves up to the first box; the box after it, that showed a coin, shows the
        // good loaded in it and can unload it.
        Load(1, Milk, 1);
        Assert.Equal((shovels.ToString(), "1"), (((Text) Boxes()[0].Get("countText")).text, ((Text) Boxes()[1].Get("countText")).text));
        Assert.True(((Button) Boxes()[1].Get("unloadButton")).gameObject.activeInHierarchy);
        Boxes()[0].OnTap();
        // Coins rise by both rewards, and no reward remains.
        Assert.Equal((coins + milk + shovels, 0), (items.ItemCount(Coins), trader.Reward.Count));

        gems = items.ItemCount(Gems);
        Boxes()[Boxes().Length - 1].OnTap();
        // Buying a sell slot with the last box costs one gem.
        Assert.Equal((1, gems - 1), (trader.SellPaidSlotCount, items.ItemCount(Gems)));
    }

    [Fact]
    public void TheStartHoldsTheStorageThatItsWindowNamesWhenABuyDoesNotFit()
    {
        // Console output is captured while the trader opens, so the test can check that no
        // missing-storage message was logged.
        var console = Console.Out;
        var log = new System.IO.StringWriter();
        Console.SetOut(log);
        Open(out var player);
        Console.SetOut(console);
        Assert.DoesNotContain("Storage is not found", log.ToString());

        // The extra wheat leaves no room for the first purchase; the tap must open the
        // extend-storage window aimed at the start's Storage building.
        player.Items.AddItem(Wheat, 44, null, StatisticTag.GAME);
        Boxes()[0].OnTap();
        var window = Town.Window<UIExtendStorageInterface>();
        var building = player.Entities.GetEntity("Storage").ViewGameObject;
        Assert.NotNull(building);
        Assert.True(window.IsOpened);
        Assert.Same(building, window.Get("TargetStorageObject"));
    }

    [Fact]
    public void EmptySalesAndPurchasesWithoutCoinsAreRefused()
    {
        var trader = Open(out var player);
        var items = player.Items;
        // An empty sale is refused, and so is a sale that lists the same good twice. Wheat stays
        // at 6, no reward appears and the trader stays available.
        Assert.False(trader.Sell(new List<Item>()));
        Assert.False(trader.Sell(new List<Item> { new Item(Wheat, 4), new Item(Wheat, 4) }));
        Assert.Equal((6, 0, true), (items.ItemCount(Wheat), trader.Reward.Count, trader.IsAvailable));

        // With every coin removed, a tap buys nothing and opens the bank on its coins page.
        items.RemoveItem(Coins, items.ItemCount(Coins), null, StatisticTag.GAME);
        Boxes()[0].OnTap();
        Assert.False(trader.Items[0].IsBought);
        Assert.Equal(Coins, Town.Window<UIBank>().Page);

        // An emptied slot is skipped by the sale.
        Town.Window<UIBank>().Close();
        Town.Window<UINewFestivalInterface>().GetComponentsInChildren<TabItem>()[1].OnClick();
        // Trace: two wheat in slot 0, one in slot 1, then slot 0 is unloaded, so the sale takes
        // one: 6 - 1 = 5 wheat and one reward.
        Load(0, Wheat, 2);
        Load(1, Wheat, 1);
        ((Button) Boxes()[0].Get("unloadButton")).onClick.Invoke();
        Press(Town.Window<UINewFestivalInterface>(), "actionButton");
        Assert.Equal((5, 1), (items.ItemCount(Wheat), trader.Reward.Count));
    }

    [Fact]
    public void TabsSwitchAndTheSellBoxBuysWhatItShows()
    {
        var trader = Open(out var player);
        var window = Town.Window<UINewFestivalInterface>();
        var tabs = window.GetComponentsInChildren<TabItem>();
        tabs[1].OnClick();
        // Each side shows its slots plus one extra box for buying a slot: MaxSellItems on the sell
        // side, the stock count on the buy side.
        Assert.Equal(trader.MaxSellItems + 1, Boxes().Length);
        // Nothing is loaded yet, so the sell list holds no wheat.
        Assert.Equal(0, window.ItemInListCount(0, new Item(Wheat, 1)));
        tabs[0].OnClick();
        Assert.Equal(trader.Items.Count + 1, Boxes().Length);

        // Builds a sell box by hand, the way a scene would, wiring its price text through Wire.Set
        // and leaving its other fields to Prefabs.Fill.
        var go = new GameObject("SellBox");
        var box = go.AddComponent<FestivalSellBoxItem>();
        box.Owner = window;
        var price = new GameObject("Price");
        price.transform.SetParent(go.transform, false);
        box.Set("priceText", price.AddComponent<Text>());
        Prefabs.Fill(box);
        var item = trader.Items[1];
        box.ShowItem(item);
        Assert.Equal("x" + item.Count, ((Text) box.Get("itemCountText")).text);
        int coins = player.Items.ItemCount(Coins);
        // The first click buys the item and lights its ok icon; the second charges nothing, so
        // coins fall by one price only.
        box.OnPointerClick(null);
        Assert.True(item.IsBought);
        Assert.True(((Image) box.Get("okIcon")).enabled);
        box.OnPointerClick(null);
        Assert.Equal(coins - trader.GetBuyPrice(item).Count, player.Items.ItemCount(Coins));
    }

    [Fact]
    public void SaveAndLoadKeepStockSlotsRewardsAndTimes()
    {
        var trader = Open(out var player);
        // Buys the first stock, buys one slot on each side and sells three wheat, which sends the
        // trader away until NextAvailable.
        Boxes()[0].OnTap();
        trader.BuyStockSlot();
        trader.BuySellSlot();
        Assert.True(trader.Sell(new List<Item> { new Item(Wheat, 3) }));
        var stock = trader.Items.ConvertAll(i => (i.id, i.Count, i.IsBought, i.PriceKoef));
        var away = trader.NextAvailable;

        // The round trip builds a new trader object, which must match the old one in stock, slots,
        // rewards and return time.
        player.Deserialize(player.Serialize());
        var loaded = (EntityTrader) player.Entities.GetEntity("trader");
        Assert.NotSame(trader, loaded);
        Assert.Equal(stock, loaded.Items.ConvertAll(i => (i.id, i.Count, i.IsBought, i.PriceKoef)));
        Assert.Equal((1, 1), (loaded.BuyPaidSlotCount, loaded.SellPaidSlotCount));
        Assert.Equal(new[] { trader.GetSellPrice(new Item(Wheat, 3)).Count }, loaded.Reward.ConvertAll(r => r.Count));
        Assert.Equal(away, loaded.NextAvailable);
        Assert.False(loaded.IsAvailable);

        // An older save, with stock, its rewards under "r" and no repaired mark, loads as repaired,
        // its rewards back and ten gems given.
        var save = player.Serialize();
        // Finds the trader's entry by its "e" id and renames its rewards key from "rw" to "r".
        foreach (JsonObject entity in save.Get<JsonArray>("entities"))
            if (entity.Get("e", 0) == trader.EntityData.id)
            {
                entity["r"] = entity["rw"];
                entity.Remove("rw");
            }
        int gems = player.Items.ItemCount(Gems);
        player.Deserialize(save);
        loaded = (EntityTrader) player.Entities.GetEntity("trader");
        Assert.True(loaded.IsRepaired);
        Assert.Equal(stock.Count, loaded.Items.Count);
        Assert.Equal(new[] { trader.GetSellPrice(new Item(Wheat, 3)).Count }, loaded.Reward.ConvertAll(r => r.Count));
        // Loading the older save grants exactly ten gems.
        Assert.Equal(gems + 10, player.Items.ItemCount(Gems));
    }
}
