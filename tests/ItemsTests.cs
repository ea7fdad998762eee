/*
 * Checks the town's item store: a storage cap that applies to goods only, lists added or removed
 * as a whole, one change event per entry, and effects held back until they are executed. Expected
 * counts follow from the starting stock of 200 coins and 6 wheat.
 */
using System.Collections.Generic;
using Mimenia.SDK.Items;
using Mimenia.SDK.Plugins;
using Xunit;

public class ItemsTests
{
    const int Coins = 1, Wheat = 4, Flour = 5;

    [Fact]
    public void StorageLimitsGoodsButNotCurrencies()
    {
        var items = Town.Start().Items;
        // With 6 wheat already stored, a cap of 10 leaves room for exactly 4 more goods.
        items.StorageSize = 10;

        Assert.False(items.AddItem(Wheat, 5, null, StatisticTag.GAME));
        Assert.True(items.AddItem(Wheat, 4, null, StatisticTag.GAME));
        Assert.True(items.AddItem(Coins, 1000, null, StatisticTag.GAME));
        // Coins never count against storage, so the single flour overflows the full store and the
        // whole list is refused, coin included.
        Assert.False(items.AddItems(new List<Item> { new Item(Coins, 1), new Item(Flour, 1) }, null, StatisticTag.GAME));
        Assert.Equal((1200, 0), (items.ItemCount(Coins), items.ItemCount(Flour)));
        // NoCheck skips the cap, so usage can exceed the size: 10 plus 3 flour gives 13.
        Assert.True(items.AddItem(Flour, 3, null, StatisticTag.GAME, ProcessMethod.NoCheck));
        Assert.Equal(13, items.StorageUsed);
    }

    [Fact]
    public void RemovalIsAllOrNothingAndEventsReportEachChange()
    {
        var player = Town.Start();
        var items = player.Items;
        var changes = new List<(int, int, StatisticTag)>();
        items.ItemsUpdatedEvent += (id, delta, tag) => changes.Add((id, delta, tag));

        // Entries for the same item add up: 8 wheat asked against 6 held fails, with nothing taken
        // and no event raised.
        Assert.False(items.RemoveItems(new List<Item> { new Item(Wheat, 4), new Item(Wheat, 4) }, null, StatisticTag.JOB));
        Assert.True(items.RemoveItems(new List<Item> { new Item(Wheat, 4), new Item(Coins, 10) }, null, StatisticTag.JOB));
        Assert.Equal(new[] { (Wheat, -4, StatisticTag.JOB), (Coins, -10, StatisticTag.JOB) }, changes);
        Assert.Equal((2, 190), (items.ItemCount(Wheat), items.Coins.Count));
    }

    [Fact]
    public void DelayedEffectsWaitForExecute()
    {
        var items = Town.Start().Items;
        var shown = new List<int>();
        items.OnEffect += e => shown.Add(e.Count);

        items.EffectDelayBegin();
        items.AddItem(Wheat, 2, null, StatisticTag.GAME);
        items.AddItem(Coins, 3, null, StatisticTag.GAME, ProcessMethod.Silent);
        var stack = items.EffectDelayEnd();
        Assert.Empty(shown);
        Assert.Equal(8, items.ItemCount(Wheat));

        items.EffectDelayExecute(stack);
        // The Silent coin add still queues its effect, so both counts appear in the order they
        // were added.
        Assert.Equal(new[] { 2, 3 }, shown);
    }
}
