using Mimenia.SDK;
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
        var played = (port.IsRepaired, port.SendCount, port.NextArriveTime, player.Items.ItemCount(Coins));
        Engine.Pause(true);

        Clocks.time += 86400;
        player = Town.Start(true);
        port = Deliveries.Port;
        var daily = player.Entities.GetEntity<EntityDaily>();
        Assert.Equal(played, (port.IsRepaired, port.SendCount, port.NextArriveTime, player.Items.ItemCount(Coins)));
        Assert.Equal((false, 1), (daily.IsCollected, daily.BonusPosition));
        Assert.Empty(Engine.Exceptions);
    }
}
