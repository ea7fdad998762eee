using System.Linq;
using Mimenia.SDK;
using Mimenia.SDK.Tools;
using UnityEngine;
using Xunit;
using static Stations;

public class StationSaveTests
{
    static string Items(EntityPort.Request[] _requests)
    {
        return string.Join(",", _requests.Select(r => r.Item.id + "x" + r.Item.Count + (r.IsComplete ? "+" : "")));
    }

    [Fact]
    public void SaveAndLoadKeepEachStationsRequestsCountsAndArrival()
    {
        var player = Stations.Start();
        var port = Deliveries.Port;
        var caravan = Deliveries.Caravan;
        Map.Tap(port.ViewGameObject);
        Map.Tap(caravan.ViewGameObject);
        Engine.Advance(31f);
        Map.Tap(caravan.ViewGameObject);
        Engine.Advance(60f);
        Map.Tap(port.ViewGameObject);
        Map.Tap(caravan.ViewGameObject);
        Engine.Advance(2.1f);
        GiveGoods(player);
        foreach (var box in port.ViewGameObject.GetComponentsInChildren<BoatBoxes>(true))
            Map.Tap(box.gameObject);
        foreach (var carriage in caravan.Camelcade.Carriages)
            Map.Tap(carriage.gameObject);
        var rejected = Deliveries.Board.Tasks[0];
        Deliveries.Board.TryRejectQuest(rejected);

        var portRequests = Items(port.GetRequests());
        var caravanRequests = Items(caravan.GetRequests());
        var board = string.Join(",", Deliveries.Board.Tasks.Select(t => t.time + ":" + t.tasks.Count));
        var arrivals = (port.NextArriveTime, caravan.NextArriveTime);
        var saved = player.Serialize();

        player.Deserialize(JsonObject.FromJson(saved.ToJson()));
        port = player.Entities.GetEntity<EntityPort>();
        caravan = player.Entities.GetEntity<EntityCamelcadeStation>();
        Assert.Equal(portRequests, Items(port.GetRequests()));
        Assert.Equal((1, 1), (port.SendCount, port.SendCountToday));
        Assert.Equal(arrivals, (port.NextArriveTime, caravan.NextArriveTime));
        Assert.Equal(caravanRequests, Items(caravan.GetRequests()));
        Assert.Equal(120, caravan.Cooldown);
        Assert.Equal(board, string.Join(",", player.Entities.GetEntity<EntityBoard>().Tasks.Select(t => t.time + ":" + t.tasks.Count)));
        // The repaired port catches its story quests up on load.
        Assert.True(new[] { 1, 2, 3 }.All(q => player.Quests.IsComplete(QuestDatabase.Instance[q])));

        // A day later the day's count starts again.
        Clocks.time += 86400;
        player.Deserialize(JsonObject.FromJson(saved.ToJson()));
        port = player.Entities.GetEntity<EntityPort>();
        Assert.Equal((1, 0), (port.SendCount, port.SendCountToday));
        Assert.Empty(Engine.Exceptions);
    }
}
