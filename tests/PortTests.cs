/*
 * Plays the port: the repair, the voyage loop of crates, departure, return and rewards, and the
 * tutorial steps that wait on that loop. RepairPort only taps the port. The voyage tests then wait
 * ten seconds, tap again, and play about two more seconds before the crates are used.
 */
using System.Linq;
using Mimenia.SDK;
using Mimenia.SDK.GUI;
using Mimenia.SDK.Tools;
using Mimenia.SDK.Tutorial;
using UnityEngine;
using Xunit;
using static Stations;

public class PortTests
{
    static EntityPort RepairPort()
    {
        Map.Tap(Deliveries.Port.ViewGameObject);
        return Deliveries.Port;
    }

    [Fact]
    public void CratesSendTheShipWhichBringsRewardsAndNewRequests()
    {
        var player = Town.Start();
        var port = RepairPort();
        Engine.Advance(10f);
        Map.Tap(port.ViewGameObject);
        Engine.Advance(2.1f);
        var boxes = port.ViewGameObject.GetComponentsInChildren<BoatBoxes>(true);
        // Three crates appear, each tied to an open request.
        Assert.Equal(3, boxes.Length);
        Assert.All(port.GetRequests(), r => Assert.False(r.IsComplete));

        // Too few items: the shortage window opens and the crate stays unpaid.
        Map.Tap(boxes[0].gameObject);
        var shortage = GUIManager.Instance.GetWindow<UINeedResourcesInterface>();
        Assert.True(shortage.IsOpened);
        Assert.False(boxes[0].TargetRequest.IsComplete);
        Press(shortage, "closeButton");

        GiveGoods(player);
        foreach (var box in boxes)
            Map.Tap(box.gameObject);
        // Filling the last crate sends the ship at once, due back 120 seconds from now.
        Assert.Equal(Clocks.time + 120, port.NextArriveTime);
        Assert.Equal(1, port.SendCount);
        Engine.Advance(10f);
        Assert.False(port.Ship.available);

        // Away, the port opens the speed-up window; its gem button brings the ship back now.
        Map.Tap(port.ViewGameObject);
        var window = GUIManager.Instance.GetWindow<UISpeedUpStation>();
        Assert.True(window.IsOpened);
        int gems = player.Items.ItemCount(Gems);
        Press(window, "couseNowButton");
        // Bringing the ship back now costs 2 gems here.
        Assert.Equal(gems - 2, player.Items.ItemCount(Gems));
        Assert.False(window.IsOpened);
        Engine.Advance(10f);
        Assert.True(port.Ship.available);

        // A tap on the ship takes every reward, experience included.
        var requests = port.GetRequests();
        int coins = player.Items.ItemCount(Coins), exp = player.Items.ItemCount(Exp);
        Map.Tap(port.Ship.gameObject);
        // Each request pays its first reward in coins, and the coin label shows the new total.
        Assert.Equal(coins + requests.Sum(r => r.Rewards[0].Count), player.Items.ItemCount(Coins));
        Assert.Equal(player.Items.ItemCount(Coins).ToString(), Town.Label(Coins));
        Assert.Equal(exp + requests.Sum(r => r.ExpReward), player.Items.ItemCount(Exp));
        // Rewards are taken once; a second call returns false.
        Assert.False(port.TakeRewards());
        Engine.Advance(2.1f);
        // About two seconds later a new, fully open list of requests replaces the old one.
        Assert.NotSame(requests, port.GetRequests());
        Assert.All(port.GetRequests(), r => Assert.False(r.IsComplete));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void StoryQuestsBeginAtLoadSoATapRepairsThePortAndTheFirstVoyageIsFree()
    {
        var player = Town.Start();
        var port = Deliveries.Port;
        Assert.True(player.Quests.IsPlayingOrComplete(QuestDatabase.Instance[3]));

        // Short of coins the repair sends to the coin bank and the port stays broken.
        player.Items.RemoveItem(Coins, 160, null, Mimenia.SDK.Plugins.StatisticTag.GAME);
        // 40 coins remain, below the repair price.
        Map.Tap(port.ViewGameObject);
        Assert.True(GUIManager.Instance.GetWindow<UIBank>().IsOpened);
        Assert.False(port.IsRepaired || port.IsRepairing);
        player.Items.AddItem(Coins, 160, null, Mimenia.SDK.Plugins.StatisticTag.GAME);

        RepairPort();
        Assert.True(port.IsRepaired);
        // The repair costs 50 of the 200 coins.
        Assert.Equal(150, player.Items.ItemCount(Coins));
        // With every request already complete after the repair, the first voyage needs no crates.
        Assert.True(port.IsAllCompleted());
        Assert.Equal("sad_sailor", port.Mob.EntityData.name);
        Engine.Advance(10f);
        // Ten seconds after the repair, the sad sailor mob becomes the sailor.
        Assert.Equal("sailor", port.Mob.EntityData.name);
    }

    [Fact]
    public void TutorialStepsEndWhenTheShipReturnsAndWhenRewardsAreTaken()
    {
        var player = Town.Start();
        var port = RepairPort();
        Engine.Advance(10f);
        Map.Tap(port.ViewGameObject);
        Engine.Advance(2.1f);

        var steps = new GameObject("Tutorial");
        var owner = new TutorialOwner { Targets = { port } };
        owner.Actions.Add(steps.AddComponent<TutorialActionStartShip>());
        owner.Actions.Add(steps.AddComponent<TutorialActionPortCollect>());
        // Running the owner completes every request and sends the ship; the first action stays
        // current until the ship returns.
        owner.Run();
        Assert.True(port.IsAllCompleted());
        Assert.False(port.Ship.available);
        Assert.Same(owner.Actions[0], owner.Current);

        Engine.Advance(10f);
        // The ship's return ends the first step, and the collecting tap ends the second.
        Assert.Same(owner.Actions[1], owner.Current);
        Map.Tap(port.ViewGameObject);
        Assert.True(owner.IsDone);
    }
}
