/*
 * Checks experience arithmetic against the levels table, level-ups from LevelUp and from gained
 * experience, and LevelQuater, which reports the filled share of the current level in quarters.
 */
using Mimenia.SDK;
using Mimenia.SDK.Items;
using Mimenia.SDK.Plugins;
using Xunit;

public class LevelTests
{
    const int Exp = 3;

    [Fact]
    public void ExperienceNeededAndLevelUpFollowTheTable()
    {
        // Levels table: 100, 200, 400, 800, 1600.
        var player = Town.Start();
        int levelUps = 0;
        Player.OnLevelUp += _p => levelUps++;
        player.Items.AddItem(Exp, 50, null, StatisticTag.EXPERIENCE, ProcessMethod.NoCheck);

        Assert.Equal(50, player.ExpNeedToLevel());
        // 50 left to finish level 1 plus 200 for level 2 gives 250 to reach level 3.
        Assert.Equal(250, player.ExpNeedToLevel(3));
        Assert.Equal(0, player.ExpNeedToLevel(1));
        // 50 of 100 is half, which is two quarters.
        Assert.Equal(2, player.LevelQuater());

        player.LevelUp();
        Assert.Equal((2, 0, 1), (player.level, player.Items.ItemCount(Exp), levelUps));
        Assert.Equal(0, player.LevelQuater());

        // 650 experience at level 2 passes 200 and 400 and keeps 50 toward level 4.
        player.Items.AddItem(Exp, 650, null, StatisticTag.EXPERIENCE, ProcessMethod.NoCheck);
        Assert.Equal((4, 50, 3), (player.level, player.Items.ItemCount(Exp), levelUps));
        player.Items.AddItem(Exp, 650, null, StatisticTag.EXPERIENCE, ProcessMethod.NoCheck);
        // 700 of the 800 needed at level 4 is not a level-up and rounds down to 3 quarters.
        Assert.Equal((4, 3), (player.level, player.LevelQuater()));
    }
}
