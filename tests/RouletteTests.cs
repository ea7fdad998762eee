/*
 * Plays the administration building's roulette: one free spin a day, then spins that cost 50
 * coins, and a shortage offer when coins run short. A won prize stays pending until the roll
 * button is pressed again, and that second press claims it and closes the window. Spin waits for
 * the wheel to stop. Saves are checked by round-tripping the player through JSON text.
 */
using Mimenia.SDK;
using Mimenia.SDK.GUI;
using Mimenia.SDK.Items;
using Mimenia.SDK.Tools;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RouletteTests
{
    const int Coins = 1, Gems = 2;

    /// <summary>
    /// Advances one second at a time for at most 60 seconds, so a wheel that never stops fails the
    /// last assert instead of looping forever.
    /// </summary>
    static void Spin(UIRoulette _roulette)
    {
        ((Button) _roulette.Get("rollButton")).onClick.Invoke();
        Assert.True(UIRoulette.rolling);
        for (int i = 0; i < 60 && UIRoulette.rolling; i++)
            Engine.Advance(1);
        Assert.False(UIRoulette.rolling);
    }

    [Fact]
    public void FreeSpinOnceThenPaidAndAPendingPrizeSurvivesASave()
    {
        var player = Town.Start();
        var roulette = GUIManager.Instance.GetWindow<UIRoulette>();
        void Tap() => Map.Tap(player.Entities.GetEntity("administration").ViewGameObject);
        Assert.True(roulette.isFree);

        Tap();
        Spin(roulette);
        Item prize = roulette.GetCurrentItem();
        // The wheel's current item is the very object held by the selected sector.
        Assert.Same(prize, UIRouletteSector.CurrentlySelected.myItem);
        int before = player.Items.ItemCount(prize.id);
        ((Button) roulette.Get("rollButton")).onClick.Invoke();
        Assert.Equal(before + prize.Count, player.Items.ItemCount(prize.id));
        // A free spin takes nothing, so coins stay at the starting 200 unless the prize is coins.
        Assert.Equal(200 + (prize.id == Coins ? prize.Count : 0), player.Items.ItemCount(Coins));
        Assert.False(roulette.isFree);
        Assert.False(roulette.IsOpened);

        // The next spin costs its price, taken with the prize; a prize left pending is saved and loaded back.
        int coins = player.Items.ItemCount(Coins);
        Tap();
        Spin(roulette);
        prize = roulette.GetCurrentItem();
        // Closing leaves the prize unclaimed, so the save below has to carry it.
        roulette.Close();
        var save = player.Serialize();
        player.Deserialize(JsonObject.FromJson(save.ToJson()));
        Tap();
        // Assert.Same compares the Data reference, so the loaded prize must point at the same
        // shared item data.
        Assert.Same(prize.Data, roulette.GetCurrentItem().Data);
        ((Button) roulette.Get("rollButton")).onClick.Invoke();
        // The 50-coin price is taken only when the prize is claimed, together with it.
        Assert.Equal(coins - 50 + (prize.id == Coins ? prize.Count : 0), player.Items.ItemCount(Coins));

        // Saved after midnight and loaded the same day: the new day's spin is free.
        Clocks.time += 86400;
        player.Deserialize(JsonObject.FromJson(player.Serialize().ToJson()));
        Assert.True(roulette.isFree);
    }

    [Fact]
    public void APrizeGoesIntoANearlyFullStorageOnAFreeSpinAndOnAPaidOnePaidOnce()
    {
        var player = Town.Start();
        var roulette = GUIManager.Instance.GetWindow<UIRoulette>();
        foreach (int price in new[] { 0, 50 })
        {
            Map.Tap(player.Entities.GetEntity("administration").ViewGameObject);
            Spin(roulette);
            Item prize = roulette.GetCurrentItem();
            int coins = player.Items.ItemCount(Coins), held = player.Items.ItemCount(prize.id);
            // Only one more unit fits, yet the whole prize is added. On the 50 pass the price is
            // taken exactly once.
            player.Items.StorageSize = player.Items.StorageUsed + 1;
            ((Button) roulette.Get("rollButton")).onClick.Invoke();
            Assert.Equal((held + prize.Count, coins - price), (player.Items.ItemCount(prize.id), player.Items.ItemCount(Coins)));
        }
    }

    [Fact]
    public void ShortOfThePriceTheShortageIsBoughtAndTheWheelSpins()
    {
        var player = Town.Start();
        var roulette = GUIManager.Instance.GetWindow<UIRoulette>();
        roulette.isFree = false;
        // Taking 180 from 200 leaves 20 coins against the 50 price, so the shortage is 30.
        player.Items.RemoveItem(Coins, 180, null, Mimenia.SDK.Plugins.StatisticTag.GAME);

        Map.Tap(player.Entities.GetEntity("administration").ViewGameObject);
        ((Button) roulette.Get("rollButton")).onClick.Invoke();
        var shortage = GUIManager.Instance.GetWindow<UINeedResourcesInterface>();
        Assert.False(UIRoulette.rolling);
        Assert.False(roulette.IsOpened);
        Assert.Equal(30, shortage.Shortage[0].Count);

        Stations.Press(shortage, "acceptButton");
        Assert.True(roulette.IsOpened);
        Assert.True(UIRoulette.rolling);
        // The 20 starting gems pay for the missing coins, and the accepted offer reopens the
        // roulette already spinning.
        Assert.Equal(20 - shortage.GemPrice, player.Items.ItemCount(Gems));
    }
}
