/*
 * Checks three kinds of debris in a started town: garbage locked to a level and its quest, an old
 * chest that takes one shovel per life, and a clearable heap worn down piece by piece with a
 * dragged tool. The constants are item ids used by these tests.
 */
using System.Linq;
using Mimenia.SDK;
using Mimenia.SDK.GUI;
using Mimenia.SDK.Entities;
using Mimenia.SDK.Plugins;
using Xunit;

public class DebrisTests
{
    const int Coins = 1, Exp = 3, Shovel = 7, Stone = 11;

    [Fact]
    public void QuestBlockedGarbageWaitsForItsQuestWhichBeginsAtItsLevel()
    {
        var player = Town.Start();
        var rubbish = (EntityQuestBlockedGarbage) player.Entities.GetEntity("sea_rubbish");

        // Below level 2 a tap only shows the level hint and CanCollect stays false; 100 experience
        // is enough to reach level 2.
        Map.Tap(rubbish.ViewGameObject);
        Assert.Equal("Reach level 2 first", SoaringText.instance.Message);
        Assert.False(rubbish.CanCollect());

        player.Items.AddItem(Exp, 100, null, StatisticTag.GAME);
        Assert.True(rubbish.CanCollect());
        Map.Tap(rubbish.ViewGameObject);
        Assert.Equal((195, 2), (player.Items.ItemCount(Coins), player.Items.ItemCount(Stone)));
        // Once collected, the garbage is gone from the entity list, so the lookup by name gives
        // null.
        Assert.Null(player.Entities.GetEntity("sea_rubbish"));
    }

    [Fact]
    public void OldChestIsCollectedByTapsWithItsItemALifeATime()
    {
        var player = Town.Start();
        var chest = (EntityAntique) player.Entities.GetEntity("old_chest");
        Map.Tap(chest.ViewGameObject);
        Assert.Equal("Reach level 3 first", SoaringText.instance.Message);
        // Setting the level directly, with no experience, is enough for the chest to take a tap,
        // after which it has three lives.
        player.level = 3;
        Map.Tap(chest.ViewGameObject);
        Assert.Equal(3, chest.Lives);

        player.Items.AddItem(Shovel, 3, null, StatisticTag.GAME);
        // There are three shovels for three lives, and each tap uses one of each. After the first
        // pass 2 lives and 2 shovels are left, and the chest is removed after the third.
        for (int lives = 2; lives >= 0; lives--)
        {
            Map.Tap(chest.ViewGameObject);
            UnityEngine.Engine.Advance(1f);
            Assert.Equal((lives, lives), (chest.Lives, player.Items.ItemCount(Shovel)));
        }
        Assert.Null(player.Entities.GetEntity("old_chest"));
    }

    /// <summary>
    /// Drags the tool over the piece for the given frames, the pointer moving a little each frame.
    /// </summary>
    static void Wear(DragItemPrefab _tool, ClearableObjectItem _piece, int _frames)
    {
        // Even frames put the pointer on the piece and odd ones 0.01 to its right, so 4 frames
        // give the x values x, x+0.01, x, x+0.01.
        var at = _piece.transform.position;
        var points = new UnityEngine.Vector3[_frames];
        for (int i = 0; i < _frames; i++)
            points[i] = at + UnityEngine.Vector3.right * (i % 2) * 0.01f;
        Town.Drag(_tool, points);
    }

    [Fact]
    public void DebrisWornDownGivesDropsReplacesItselfAndGoes()
    {
        var player = Town.Start();
        var rubble = (EntityClearable) player.Entities.All.First(e => e is EntityClearable);
        var heap = rubble.GetViewComponent<ClearableObject>();
        Map.Tap(rubble.ViewGameObject);
        var window = Town.Window<UIClearableObject>();
        // The window's harvestItem is the tool dragged in every Wear call.
        var tool = (ReceipeItem) window.Get("harvestItem");

        // One piece of three is too little: it comes back.
        Wear(tool, heap.Items[0], 40);
        // Wearing only the first piece leaves it back at Uncleared, and the rubble stays on the
        // map.
        Assert.Equal(ClearableObjectItem.ClearState.Uncleared, heap.Items[0].State);
        Assert.Contains(rubble, player.Entities.All);

        Map.Tap(rubble.ViewGameObject);
        bool cleared = false;
        // The handler is attached before the full clear, so the flag keeps the value that
        // OnClearEnd reports at its end.
        rubble.OnClearEnd += b => cleared = b;
        foreach (var piece in heap.Items)
            Wear(tool, piece, 40);
        Assert.True(cleared);
        Assert.DoesNotContain(rubble, player.Entities.All);
        // After the clear the test expects 215 coins and a tree, added as the last entity, at the
        // rubble's position.
        Assert.Equal(215, player.Items.ItemCount(Coins));
        var tree = player.Entities.All.Last();
        Assert.Equal(("tree", rubble.ViewObjectPosition), (tree.EntityData.name, tree.ViewObjectPosition));

        // The stone lies on the map until it is picked up.
        var stone = UnityEngine.Engine.GameObjects.Select(g => g.GetComponent<ItemObject>()).First(i => i != null);
        // A click with null event data picks the stone up.
        stone.OnPointerClick(null);
        Assert.Equal(1, player.Items.ItemCount(Stone));
    }
}
