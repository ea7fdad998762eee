using Mimenia.SDK;
using Mimenia.SDK.Entities;
using Xunit;

public class DebrisTests
{
    const int Coins = 1, Stone = 11;

    [Fact]
    public void QuestBlockedGarbageWaitsForItsQuest()
    {
        var player = Town.Start();
        var rubbish = (EntityQuestBlockedGarbage) player.Entities.GetEntity("sea_rubbish");

        Map.Tap(rubbish.ViewGameObject);
        Assert.Equal("Reach level 2 first", SoaringText.instance.Message);
        player.level = 2;
        Map.Tap(rubbish.ViewGameObject);
        Assert.Equal("help_mermaid", SoaringText.instance.Message);
        Assert.False(rubbish.CanCollect());

        player.Quests.QuestsStory.Begin(QuestDatabase.Instance[4]);
        Assert.True(rubbish.CanCollect());
        Map.Tap(rubbish.ViewGameObject);
        Assert.Equal((195, 2), (player.Items.ItemCount(Coins), player.Items.ItemCount(Stone)));
        Assert.Null(player.Entities.GetEntity("sea_rubbish"));
    }
}
