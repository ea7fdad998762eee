/*
 * Saves a played town, loads it back and compares text digests of the state taken before and
 * after. The first test covers the port, the caravan and the board through JSON round trips, then
 * loads again a day later. The second plays a wider town, pauses and restarts from the save twice.
 * GiveGoods, Order and Press come from Stations through the static import.
 */
using System.Collections.Generic;
using System.Linq;
using Mimenia.SDK;
using Mimenia.SDK.GUI;
using Mimenia.SDK.Items;
using Mimenia.SDK.Plugins;
using Mimenia.SDK.Tools;
using UnityEngine;
using Xunit;
using static Stations;

public class StationSaveTests
{
    static string Items(EntityPort.Request[] _requests)
    {
        // Writes each request as id, x, count and a plus if complete, joined by commas; a complete
        // request for 3 of item 5 gives "5x3+".
        return string.Join(",", _requests.Select(r => r.Item.id + "x" + r.Item.Count + (r.IsComplete ? "+" : "")));
    }

    [Fact]
    public void SaveAndLoadKeepEachStationsRequestsCountsAndArrival()
    {
        var player = Town.Start();
        var port = Deliveries.Port;
        var caravan = Deliveries.Caravan;
        // These taps and waits send the port and the caravan and let them come back, so both hold
        // requests, a counted send and new arrival times.
        Map.Tap(port.ViewGameObject);
        Map.Tap(caravan.ViewGameObject);
        Engine.Advance(31f);
        Map.Tap(caravan.ViewGameObject);
        Engine.Advance(61f);
        Map.Tap(port.ViewGameObject);
        Map.Tap(caravan.ViewGameObject);
        Engine.Advance(2.1f);
        // GiveGoods supplies what the boxes and carriages tapped next take.
        GiveGoods(player);
        foreach (var box in port.ViewGameObject.GetComponentsInChildren<BoatBoxes>(true))
            Map.Tap(box.gameObject);
        foreach (var carriage in caravan.Camelcade.Carriages)
            Map.Tap(carriage.gameObject);
        Map.Tap(Deliveries.Board.ViewGameObject);
        // One order is rejected so the board holds a changed task list to compare.
        Press(Order(0), "rejectButton");

        var portRequests = Items(port.GetRequests());
        var caravanRequests = Items(caravan.GetRequests());
        var board = string.Join(",", Deliveries.Board.Tasks.Select(t => t.time + ":" + t.tasks.Count));
        var arrivals = (port.NextArriveTime, caravan.NextArriveTime);
        // The digests are taken before saving so the loaded town is checked against them.
        var saved = player.Serialize();

        player.Deserialize(JsonObject.FromJson(saved.ToJson()));
        // Deserialize builds new entities, so the station references must be fetched again.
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
        // Loading the same data a day later resets the today count but keeps the total.
        player.Deserialize(JsonObject.FromJson(saved.ToJson()));
        port = player.Entities.GetEntity<EntityPort>();
        Assert.Equal((1, 0), (port.SendCount, port.SendCountToday));
        // Nothing was thrown inside the engine during the loads.
        Assert.Empty(Engine.Exceptions);
    }

    /// <summary>
    /// The cottage's jobs, the board's orders (open or not), the open quests, the hill, the storage and the trader.
    /// </summary>
    static string Kept(Player _player)
    {
        var trader = (EntityTrader) _player.Entities.GetEntity("trader");
        // Booleans join as True or False, so the area's Unlocked flag runs straight into the
        // storage size, as in True75. The digest is only ever compared whole.
        return _player.Entities.GetEntity("cottage").Serialize().ToJson()
            + string.Join(",", _player.Entities.GetEntity<EntityBoard>().Tasks.Select(t => t.Serialize().ToJson() + _player.Tasks.Active.Contains(t))) + _player.Tasks.Active.Count
            + AreaManager.FindArea(new Vector3(30, 0, 10)).Unlocked + _player.Items.StorageSize
            + string.Join(",", trader.Items.Select(i => i.Serialize().ToJson())) + trader.BuyPaidSlotCount + trader.SellPaidSlotCount
            + string.Join(",", trader.Reward.Select(r => r.Count));
    }

    [Fact]
    public void APlayedTownLoadsAsItWasIntoAFreshTownAndAgain()
    {
        var player = Town.Start();
        player.level = 5;
        player.Items.AddItem(Coins, 500, null, StatisticTag.GAME);
        var cottage = player.Entities.GetEntity("cottage");
        // Repairs the cottage: pay, buy the missing plank for gems, wait out the build and confirm
        // the dialog.
        Map.Tap(cottage.ViewGameObject);
        Press(Town.Window<UIDefaultNeedItem>(), "okButton");
        Press(Town.Window<UINeedResourcesInterface>(), "acceptButton");
        Engine.Advance(61f);
        Map.Tap(cottage.ViewGameObject);
        Town.Window<UIDialog>().GetComponentInChildren<UIDialogButton>().Button.onClick.Invoke();
        Map.Tap(Deliveries.Port.ViewGameObject);
        Engine.Advance(15f);
        GiveGoods(player);
        Map.Tap(Deliveries.Board.ViewGameObject);
        // One order is delivered and the next rejected, so the board holds both kinds of task.
        Press(Order(0), "deliverButton");
        Press(Order(1), "rejectButton");
        UIExtendAreaInterface.Show(AreaManager.FindArea(new Vector3(30, 0, 10)));
        Press(Town.Window<UIExtendAreaInterface>(), "okButton");
        // The storage's price: two shovels and coins.
        player.Items.AddItem(7, 2, null, StatisticTag.GAME);
        UIExtendStorageInterface.Show(new Storage(player.Items));
        Press(Town.Window<UIExtendStorageInterface>(), "extendButton");
        var trader = (EntityTrader) player.Entities.GetEntity("trader");
        // An extra buy slot, an extra sell slot and a sale all change the trader's part of the
        // digest.
        trader.BuyStockSlot();
        trader.BuySellSlot();
        trader.Sell(new List<Item> { new Item(4, 2) });
        var played = Kept(player);
        // The hill bought and the storage at 75.
        Assert.Contains("True75", played);

        // The second pass checks that a town which was itself loaded from a save saves and loads
        // the same again.
        for (int i = 0; i < 2; i++)
        {
            Engine.Pause(true);
            // Town.Start(true) brings the town back from the state left by the pause.
            player = Town.Start(true);
            Assert.Equal(played, Kept(player));
        }
    }
}
