/*
 * Drives the caravan station through a town from Town.Start and checks its life cycle while
 * Engine.Advance moves simulated time. The 30-second repair is finished by a tap, and an arrival
 * whose requests are filled pays coins and experience. Carriages send the caravan off, a gem is
 * spent from the speed-up window while it is away, and a forced summon is tried. Item counts are
 * read before each action, so the asserts check differences.
 */
using System.Linq;
using Mimenia.SDK;
using Mimenia.SDK.GUI;
using Mimenia.SDK.Tools;
using UnityEngine;
using Xunit;
using static Stations;

public class CaravanTests
{
    [Fact]
    public void CarriagesSendTheCaravanWhichBringsRewardsWithExperience()
    {
        var player = Town.Start();
        var station = Deliveries.Caravan;

        // The repair takes its recipe's 30 seconds; a tap before then only shows the time left.
        Map.Tap(station.ViewGameObject);
        Assert.True(station.IsRepairing);
        Engine.Advance(10f);
        Map.Tap(station.ViewGameObject);
        Assert.Equal("20s", SoaringText.instance.Message);
        // 10 plus 21 seconds passes the 30-second repair, so this tap finishes it; at 10 seconds,
        // 30 - 10 left the "20s" shown above.
        Engine.Advance(21f);
        Map.Tap(station.ViewGameObject);
        Assert.True(station.IsRepaired);
        Assert.Equal("on", station.Anim.State);

        // The first caravan comes at once with its requests filled.
        Engine.Advance(61f);
        Assert.True(station.IsAvailable);
        var first = station.GetRequests().ToList();
        int coins = player.Items.ItemCount(Coins), exp = player.Items.ItemCount(Exp);
        Map.Tap(station.ViewGameObject);
        // Only the first reward of each request counts as coins, summed over the requests read
        // before the tap, and the HUD label must already show the new total.
        Assert.Equal(coins + first.Sum(r => r.Rewards[0].Count), player.Items.ItemCount(Coins));
        Assert.Equal(player.Items.ItemCount(Coins).ToString(), Town.Label(Coins));
        Assert.Equal(exp + first.Sum(r => r.ExpReward), player.Items.ItemCount(Exp));

        GiveGoods(player);
        // With goods from GiveGoods, tapping every carriage sends the caravan. The next arrival is
        // then expected 120 seconds after the current clock, so 60 seconds later it is still away.
        foreach (var carriage in station.Camelcade.Carriages)
            Map.Tap(carriage.gameObject);
        Assert.Equal(Clocks.time + 120, station.NextArriveTime);
        Engine.Advance(60f);
        Assert.False(station.IsAvailable);

        Map.Tap(station.ViewGameObject);
        Assert.Equal("TrainComes", SoaringText.instance.Message);
        var window = GUIManager.Instance.GetWindow<UISpeedUpStation>();
        int gems = player.Items.ItemCount(Gems);
        // One press of couseNowButton costs exactly one gem; the caravan is back within the next
        // 80 seconds.
        Press(window, "couseNowButton");
        Assert.Equal(gems - 1, player.Items.ItemCount(Gems));
        Engine.Advance(80f);
        Assert.True(station.IsAvailable);

        var requests = station.GetRequests().ToList();
        exp = player.Items.ItemCount(Exp);
        // Tapping the returned caravan pays the experience of the requests read just before, and
        // every request left afterwards is expected to be unfilled.
        Map.Tap(station.Camelcade.gameObject);
        Assert.Equal(exp + requests.Sum(r => r.ExpReward), player.Items.ItemCount(Exp));
        Assert.All(station.GetRequests(), r => Assert.False(r.IsComplete));
        // Any exception that Engine recorded during the run fails the test.
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void AForcedSummonGrantsTheRewardsOfFilledRequests()
    {
        var player = Town.Start();
        var station = Deliveries.Caravan;
        Map.Tap(station.ViewGameObject);
        Engine.Advance(31f);
        Map.Tap(station.ViewGameObject);
        var filled = station.GetRequests().ToList();
        int coins = player.Items.ItemCount(Coins);
        // On the repaired station, ForceSummon pays the first reward of each request, just as the
        // tap on an arrived caravan does.
        station.ForceSummon();
        Assert.Equal(coins + filled.Sum(r => r.Rewards[0].Count), player.Items.ItemCount(Coins));
    }
}
