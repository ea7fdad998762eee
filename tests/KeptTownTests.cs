/*
 * Checks that a paused town restarted with Town.Start(true) keeps what was played, while
 * clock-driven state keeps running. The first test plays the port and the daily bonus, pauses,
 * moves the clock on one day and compares. The second follows the special offer through its
 * countdown, its end and its cooldown across two restarts.
 */
using Mimenia.SDK;
using Mimenia.SDK.IAP;
using Mimenia.SDK.Plugins;
using Mimenia.SDK.Tools;
using UnityEngine;
using Xunit;
using static Stations;

public class KeptTownTests
{
    [Fact]
    public void APauseKeepsThePlayedTownForTheNextDaysStart()
    {
        var player = Town.Start();
        var port = Deliveries.Port;
        Map.Tap(port.ViewGameObject);
        Engine.Advance(10f);
        Map.Tap(port.ViewGameObject);
        Engine.Advance(2.1f);
        GiveGoods(player);
        foreach (var box in port.ViewGameObject.GetComponentsInChildren<BoatBoxes>(true))
            Map.Tap(box.gameObject);
        Map.Tap(player.Entities.GetEntity<EntityDaily>().ViewGameObject);
        Engine.Advance(0.5f);
        Press(Town.Window<UIDailyBonus>(), "takeButton");
        // Snapshot taken before the pause; after the restart these four values must match exactly.
        var played = (port.IsRepaired, port.SendCount, port.NextArriveTime, player.Items.ItemCount(Coins));
        Engine.Pause(true);

        // One day in seconds: the daily bonus resets while the port keeps its state.
        Clocks.time += 86400;
        player = Town.Start(true);
        port = Deliveries.Port;
        var daily = player.Entities.GetEntity<EntityDaily>();
        Assert.Equal(played, (port.IsRepaired, port.SendCount, port.NextArriveTime, player.Items.ItemCount(Coins)));
        // On the new day the bonus is uncollected again and sits at position 1.
        Assert.Equal((false, 1), (daily.IsCollected, daily.BonusPosition));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void TheOffersCountdownAndCooldownRunOnAcrossStarts()
    {
        var player = Town.Start();
        player.Items.AddItem(Exp, 100, null, StatisticTag.GAME);
        // The restart must keep this end time rather than begin a fresh countdown.
        long end = SpecialOffers.offertime;
        Engine.Advance(600);
        Engine.Pause(true);

        // The clock runs on from the pause: the next start is the same moment.
        Clocks.time += (long) Time.time;
        Town.Start(true);
        var button = UIMainInterface.MainInterface.SpecialOfferButton.gameObject;
        Assert.Equal((end, true), (SpecialOffers.offertime, button.activeSelf));

        // One second past the end, so the next frame closes the offer and sets a cooldown end.
        Clocks.time = end + 1;
        Engine.Advance(1);
        long cooldown = SpecialOffers.timeout;
        Clocks.time += 3600;
        Engine.Pause(true);
        Clocks.time += (long) Time.time;
        Town.Start(true);
        button = UIMainInterface.MainInterface.SpecialOfferButton.gameObject;
        // The hour before the pause does not move the cooldown; the closed offer reads -1 and its
        // button is hidden.
        Assert.Equal((cooldown, -1L, false), (SpecialOffers.timeout, SpecialOffers.offertime, button.activeSelf));
        Clocks.time = cooldown + 1;
        Engine.Advance(3);
        // Once past the cooldown, a few frames bring the button back.
        Assert.True(button.activeSelf);
        Assert.Empty(Engine.Exceptions);
    }
}
