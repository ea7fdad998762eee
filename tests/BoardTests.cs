using Mimenia.SDK;
using Mimenia.SDK.GUI;
using Mimenia.SDK.Items;
using Mimenia.SDK.Plugins;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Stations;

public class BoardTests
{
    static EntityBoard OpenBoard(Player _player)
    {
        Map.Tap(Deliveries.Port.ViewGameObject);
        Engine.Advance(15f);
        GiveGoods(_player);
        return Deliveries.Board;
    }

    /// <summary>
    /// The row's goods (held/needed, + when ticked) and rewards.
    /// </summary>
    static string Shown(int _slot)
    {
        var goods = ((GUIList) Order(_slot).Get("goodsList")).entries.ConvertAll(g => ((DeliveryItemPrefab) g).countText.text + (((DeliveryItemPrefab) g).Mark.activeSelf ? "+" : ""));
        var rewards = ((GUIList) Order(_slot).Get("rewardsList")).entries.ConvertAll(r => ((ItemPrefab) r).countText.text);
        return string.Join(",", goods) + ":" + string.Join(",", rewards);
    }

    [Fact]
    public void TheBoardsWindowDeliversRejectsAndSpeedsUpOrders()
    {
        var player = Town.Start();
        var board = Deliveries.Board;
        Assert.False(board.IsUnlocked);
        Assert.Empty(board.Tasks);

        Map.Tap(Deliveries.Port.ViewGameObject);
        Engine.Advance(15f);
        Map.Tap(board.ViewGameObject);
        var window = Town.Window<UIBoardInterface>();
        Assert.Equal(3, ((GUIList) window.Get("ordersList")).Count);
        Assert.All(new[] { 0, 1, 2 }, i => Assert.Equal("0/2,0/2:40,6", Shown(i)));

        // Without the goods the gem offer comes; declined, the order stays.
        var order = board.Tasks[0];
        Press(Order(0), "deliverButton");
        var offer = Town.Window<UINeedResourcesInterface>();
        Assert.True(offer.IsOpened);
        Press(offer, "closeButton");
        Assert.Same(order, board.Tasks[0]);

        // With them (the griffon's tap opens the window): paid, rewarded, the griffon flies off and back, the slot refills.
        window.Close();
        GiveGoods(player);
        Map.Tap(board.ViewGameObject.GetComponentInChildren<Grifon>().gameObject);
        Assert.Equal("20/2+,20/2+:40,6", Shown(0));
        int coins = player.Items.ItemCount(Coins);
        Press(Order(0), "deliverButton");
        Assert.Equal((coins + 40, 18), (player.Items.ItemCount(Coins), player.Items.ItemCount(Fish)));
        Assert.NotSame(order, board.Tasks[0]);
        Assert.False(board.IsAvailable);
        Engine.Advance(30f);
        Assert.True(board.IsAvailable);
        Assert.Equal(0, board.ViewGameObject.GetComponentInChildren<Mimenia.SDK.Entities.Billboard>().transform.childCount);

        // Reject: the slot waits 60 s at level 1, showing the time; gems clear it now.
        var rejected = board.Tasks[1];
        Press(Order(1), "rejectButton");
        Assert.Same(rejected, board.Tasks[1]);
        Assert.Equal("1m 0s", ((Text) Order(1).Get("timeText")).text);
        int gems = player.Items.ItemCount(Gems);
        Press(Order(1), "speedUpButton");
        Assert.Equal(gems - 1, player.Items.ItemCount(Gems));
        Assert.NotSame(rejected, board.Tasks[1]);

        // Too few gems: the bank opens and the slot waits its time out.
        rejected = board.Tasks[2];
        Press(Order(2), "rejectButton");
        player.Items.RemoveItem(Gems, gems - 1, null, StatisticTag.GAME);
        Press(Order(2), "speedUpButton");
        Assert.True(Town.Window<UIBank>().IsOpened);
        Assert.Same(rejected, board.Tasks[2]);
        Engine.Advance(61f);
        Assert.NotSame(rejected, board.Tasks[2]);
        Assert.Equal("18/2+,18/2+:40,6", Shown(2));

        // A level up adds slots up to the board's count.
        player.level = 4;
        board.GenerateTasks(false);
        Assert.Equal(6, board.Tasks.Length);
        Assert.DoesNotContain(null, board.Tasks);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void PendingRewardsWaitForATapOnTheBoard()
    {
        var player = Town.Start();
        var board = OpenBoard(player);
        board.DoPendRewards = true;
        var order = board.Tasks[0];
        int coins = player.Items.ItemCount(Coins);
        Map.Tap(board.ViewGameObject);
        Press(Order(0), "deliverButton");
        Map.Tap(board.ViewGameObject);
        Assert.Equal(coins, player.Items.ItemCount(Coins));
        Engine.Advance(30f);
        Map.Tap(board.ViewGameObject);
        Assert.Equal(coins + order.rewards[0].itemCount, player.Items.ItemCount(Coins));
        Assert.Empty(board.Rewards);
        // The HUD counts the coins once the griffon hands them over.
        Assert.Equal(coins.ToString(), Town.Label(Coins));
        Engine.Advance(2.1f);
        Assert.Equal(player.Items.ItemCount(Coins).ToString(), Town.Label(Coins));
    }
}
