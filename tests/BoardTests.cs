using Mimenia.SDK;
using Mimenia.SDK.Tools;
using UnityEngine;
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

    [Fact]
    public void OrdersAreCompletedRejectedSpedUpAndRefilled()
    {
        var player = Town.Start();
        var board = Deliveries.Board;
        Assert.False(board.IsUnlocked);
        Assert.Empty(board.Tasks);

        OpenBoard(player);
        Assert.Equal(3, board.Tasks.Length);
        Assert.True(board.IsAvailable);

        // Complete: the items are paid, the rewards given, and the griffon flies off and back.
        var order = board.Tasks[0];
        int coins = player.Items.ItemCount(Coins);
        board.TryCompleteQuest(order);
        Assert.Equal(coins + order.rewards[0].itemCount, player.Items.ItemCount(Coins));
        Assert.Equal(18, player.Items.ItemCount(Fish));
        Assert.NotSame(order, board.Tasks[0]);
        Assert.False(board.IsAvailable);
        Engine.Advance(30f);
        Assert.True(board.IsAvailable);

        // Reject: the slot waits 60 s at level 1; gems clear it now.
        var rejected = board.Tasks[1];
        Assert.True(board.TryRejectQuest(rejected));
        Assert.Equal(Clocks.time + 60, rejected.time);
        Assert.Same(rejected, board.Tasks[1]);
        int gems = player.Items.ItemCount(Gems);
        board.SpeedUp(rejected);
        Assert.Equal(gems - 1, player.Items.ItemCount(Gems));
        Assert.NotSame(rejected, board.Tasks[1]);

        rejected = board.Tasks[2];
        board.TryRejectQuest(rejected);
        Engine.Advance(61f);
        Assert.NotSame(rejected, board.Tasks[2]);
        Assert.NotNull(board.Tasks[2]);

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
        board.TryCompleteQuest(order);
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
