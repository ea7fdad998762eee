using Mimenia.SDK.Quests;
using Xunit;

public class QuestTests
{
    [Fact]
    public void TaskGeneratesAQuestByTheFormulasAndThePlayerKeepsIt()
    {
        var player = Town.Start();
        // The trader's stock is made of quests it completes at once.
        int stocked = player.Tasks.CompletedCount;
        // The quest givers' quests are open already.
        var open = new System.Collections.Generic.List<QuestInfo>(player.Tasks.Active);
        var settings = TaskDatabase.instance.Settings[0];
        settings.TaskSize = new Expression("4");
        settings.TaskPrice = new Expression("120 + 0*R");
        settings.ItemDropProbability = new Expression("0");

        // Wheat (5 coins, 1 exp) and flour (15, 2) share 4 places: 2 each, worth 120 in all;
        // bread opens at level 2. Coins are P * C, experience E * C + 1.
        var quest = player.Tasks.AddQuest(TaskDatabase.instance[1]);
        quest.tasks.Sort((a, b) => a.itemID - b.itemID);
        Assert.Equal(new[] { (4, 12), (5, 4) }, quest.tasks.ConvertAll(t => (t.itemID, t.itemCount)));
        Assert.Equal(new[] { (1, 120), (3, 22) }, quest.rewards.ConvertAll(r => (r.itemID, r.itemCount)));
        Assert.Equal(QuestType.Order, quest.type);

        settings.ItemDropProbability = new Expression("1.01");
        settings.RewardItemCount = new Expression("S * SF");
        var rewarded = player.Tasks.AddQuest(TaskDatabase.instance[1]);
        Assert.InRange(rewarded.rewards.Find(r => r.itemID == 2).itemCount, 4, 16);

        // A boat order uses the default formulas of its category: one item per position at least.
        var boat = player.Tasks.AddQuest(TaskDatabase.instance[2]);
        Assert.Equal(new[] { 5 }, boat.tasks.ConvertAll(t => t.itemID));

        Assert.Equal(open.Count + 3, player.Tasks.Active.Count);
        player.Tasks.QuestComplete(quest);
        Assert.True(player.Tasks.QuestReject(rewarded));
        Assert.False(player.Tasks.QuestReject(rewarded));
        Assert.Equal((stocked + 1, 1), (player.Tasks.CompletedCount, player.Tasks.RejectedCount));
        open.Add(boat);
        Assert.Equal(open, player.Tasks.Active);
    }
}
