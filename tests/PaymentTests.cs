/*
 * Checks Payment, which takes a price from the item store when it is held and otherwise declines
 * or offers the missing goods for gems. A shortfall in coins or gems opens the bank on that
 * currency's page and takes nothing. A shortfall in goods opens the gem offer, whose accept buys
 * them and then takes the whole price. Expected counts start from 200 coins, 20 gems and 6 wheat.
 */
using System.Collections.Generic;
using Mimenia.SDK.GUI;
using Mimenia.SDK.Items;
using Mimenia.SDK.Plugins;
using UnityEngine;
using Xunit;

public class PaymentTests
{
    const int Coins = 1, Gems = 2, Wheat = 4, Flour = 5;

    [Fact]
    public void GemPriceIsChargedOrSendsToTheGemBank()
    {
        var items = Town.Start().Items;
        int accepted = 0, declined = 0;

        Payment.Pay(new Item(Gems, 15), StatisticTag.GAME, () => accepted++, () => declined++, null);
        // 15 of the 20 gems are taken, and only the accept callback runs.
        Assert.Equal((5, 1, 0), (items.ItemCount(Gems), accepted, declined));
        Assert.True(Payment.DidPaid);
        Engine.Advance(0.6f);
        // DidPaid stays set briefly after a payment and clears within 0.6 seconds of play.
        Assert.False(Payment.DidPaid);

        Payment.Pay(new List<Item> { new Item(Gems, 6) }, StatisticTag.GAME, () => accepted++, () => declined++, null);
        var bank = GUIManager.Instance.GetWindow<UIBank>();
        // 6 gems against 5 held takes nothing, calls the decline callback and opens the bank on
        // the gem page.
        Assert.Equal((5, 1, 1), (items.ItemCount(Gems), accepted, declined));
        Assert.True(bank.IsOpened);
        Assert.Equal(Gems, bank.Page);
    }

    [Fact]
    public void ListPriceIsTakenWhenHeld()
    {
        var items = Town.Start().Items;
        bool accepted = false;

        Payment.Pay(new List<Item> { new Item(Coins, 50), new Item(Wheat, 6) }, StatisticTag.GAME, () => accepted = true, null, null);

        Assert.True(accepted);
        Assert.Equal((150, 0), (items.ItemCount(Coins), items.ItemCount(Wheat)));
        Assert.False(GUIManager.Instance.AnyWindowsOpened());
    }

    [Fact]
    public void OnlyCoinsShortOpensTheCoinBank()
    {
        var items = Town.Start().Items;
        bool declined = false;

        Payment.Pay(new List<Item> { new Item(Coins, 300), new Item(Wheat, 2) }, StatisticTag.GAME, null, () => declined = true, null);

        Assert.True(declined);
        Assert.Equal(Coins, GUIManager.Instance.GetWindow<UIBank>().Page);
        // A coin shortfall alone goes to the bank even with goods in the price, and the 2 wheat
        // that were held are not taken either.
        Assert.False(GUIManager.Instance.GetWindow<UINeedResourcesInterface>().IsOpened);
        Assert.Equal((200, 6), (items.ItemCount(Coins), items.ItemCount(Wheat)));
    }

    [Fact]
    public void GoodsShortAreBoughtWithGemsAndWhatIsHeldIsTaken()
    {
        var items = Town.Start().Items;
        bool accepted = false;

        // 10 wheat with 6 held and 2 flour with none: 4 wheat at 5 coins and 2 flour at 15 cost
        // max(ceil(20/10), 4) + max(ceil(30/10), 2) = 4 + 3 gems.
        Payment.Pay(new List<Item> { new Item(Wheat, 10), new Item(Flour, 2) }, StatisticTag.GAME, () => accepted = true, null, null);
        var window = GUIManager.Instance.GetWindow<UINeedResourcesInterface>();
        Assert.True(window.IsOpened);
        Assert.Equal(7, window.GemPrice);
        Assert.Equal(new[] { (Wheat, 4), (Flour, 2) }, window.Shortage.ConvertAll(i => (i.id, i.Count)));

        Stations.Press(window, "acceptButton");

        Assert.True(accepted);
        Assert.False(window.IsOpened);
        // 20 - 7 leaves 13 gems; the 4 bought wheat join the 6 held, and all 10 are taken along
        // with both flour.
        Assert.Equal((13, 0, 0), (items.ItemCount(Gems), items.ItemCount(Wheat), items.ItemCount(Flour)));
    }

    [Fact]
    public void PurchaseShortageAddsTheShortfall()
    {
        var items = Town.Start().Items;
        bool accepted = false;
        var price = new List<Item> { new Item(Wheat, 6), new Item(Coins, 20) };

        Assert.Equal(0, Payment.GetShortageHardPrice(price));
        // 101 coins come to 11 gems, the ceiling of a tenth, and a zero count adds nothing.
        Assert.Equal(11, Payment.GetHardPrice(new List<Item> { new Item(Coins, 101), new Item(Flour, 0) }));
        // When everything is held, PurchaseShortage accepts at once and adds nothing, so wheat
        // stays at 6.
        Payment.PurchaseShortage(price, StatisticTag.GAME, () => accepted = true, null, null);
        Assert.True(accepted);
        Assert.Equal(6, items.ItemCount(Wheat));

        accepted = false;
        // 16 wheat against 6 held leaves 10 short at 5 coins each, 50 coins; ceil(50/10) = 5 is
        // below the count of 10, so the price is 10 gems and 20 - 10 = 10 remain.
        price[0].Count = 16;
        Payment.PurchaseShortage(price, StatisticTag.GAME, () => accepted = true, null, null);
        Stations.Press(GUIManager.Instance.GetWindow<UINeedResourcesInterface>(), "acceptButton");

        Assert.True(accepted);
        // Unlike Pay, the price is not taken afterwards, so wheat reaches the full 16.
        Assert.Equal((16, 10), (items.ItemCount(Wheat), items.ItemCount(Gems)));
    }
}
