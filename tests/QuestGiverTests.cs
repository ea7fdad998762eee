/*
 * Checks quest givers. The mermaid takes a dragged item for her quest through a feed window, and
 * the desk shows one icon state per active quest. The local Drag replays pointer down, begin drag,
 * one move and end drag on an item, so the drop lands wherever Input.mousePosition is left.
 */
using System.Linq;
using Mimenia.SDK;
using Mimenia.SDK.GUI;
using Mimenia.SDK.Quests;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;
using static Stations;

public class QuestGiverTests
{
    static void Drag(DragItemPrefab _item, Vector2 _to)
    {
        // Both positions start at the current mouse position, so passing that same position as the
        // target gives a drag that goes nowhere.
        var pointer = new PointerEventData { pressPosition = Input.mousePosition, position = Input.mousePosition };
        _item.OnPointerDown(pointer);
        _item.OnBeginDrag(pointer);
        // The mouse position stays here afterwards, and the next drag starts from it.
        Input.mousePosition = _to;
        pointer.position = _to;
        _item.OnDrag(pointer);
        _item.OnEndDrag(pointer);
    }

    [Fact]
    public void TheMermaidsWindowTakesADraggedItemForHerQuestAndSheOffersTheNext()
    {
        var player = Town.Start();
        var mermaid = Deliveries.Mermaid;
        var quest = mermaid.Quest;
        Assert.Equal("mermaid_order", mermaid.Generator.name);
        Assert.Equal(new[] { Fish }, quest.tasks.Select(t => t.itemID));
        Assert.Contains(quest, player.Tasks.Active);
        Assert.True(mermaid.ViewGameObject.GetComponent<SkeletonAnimation>().valid);

        Map.Tap(mermaid.ViewGameObject);
        var window = Town.Window<UIFeedMermaid>();
        var item = (DragItemPrefab) window.Get("item");
        // The quest wants 2 fish, and none are held.
        Assert.Equal("0/2", item.countText.text);

        // One fish short: the shortage is offered for gems, and declined nothing is paid and the quest waits.
        GiveGoods(player, 1);
        Drag(item, new Vector2(200, 200));
        var shortage = Town.Window<UINeedResourcesInterface>();
        var row = ((GUIList) shortage.Get("itemsList")).getElement<Mimenia.SDK.Items.ItemPrefab>(0, false);
        Assert.Equal((Fish, "1", shortage.GemPrice.ToString()), (row.ItemId, row.countText.text, ((UnityEngine.UI.Text) shortage.Get("priceText")).text));
        Press(shortage, "closeButton");
        Assert.False(shortage.IsOpened);
        // Closing the offer keeps the one fish and all 20 gems.
        Assert.Equal((1, 20), (player.Items.ItemCount(Fish), player.Items.ItemCount(Gems)));
        Assert.Contains(quest, player.Tasks.Active);
        GiveGoods(player, 1);

        // A drag that ends where it began is no drop.
        Drag(item, Input.mousePosition);
        // The window stays open and nothing is delivered.
        Assert.True(window.IsOpened);

        int coins = player.Items.ItemCount(Coins), exp = player.Items.ItemCount(Exp);
        Drag(item, new Vector2(300, 300));
        Assert.False(window.IsOpened);
        Assert.Equal(0, player.Items.ItemCount(Fish));
        // The quest's first reward is coins and its second is experience; the coin label follows
        // the new total.
        Assert.Equal(coins + quest.rewards[0].itemCount, player.Items.ItemCount(Coins));
        Assert.Equal(player.Items.ItemCount(Coins).ToString(), Town.Label(Coins));
        Assert.Equal(exp + quest.rewards[1].itemCount, player.Items.ItemCount(Exp));
        Assert.DoesNotContain(quest, player.Tasks.Active);
        Assert.NotNull(mermaid.Quest);
        // The mermaid replaces a finished quest with a new one.
        Assert.NotSame(quest, mermaid.Quest);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void TheDeskShowsEachActiveQuestsState()
    {
        var player = Town.Start();
        var desk = Deliveries.Desk;
        var manager = player.GetComponent<TaskManagerBasic>();
        string Icons() => string.Join(",", desk.Icons.Select(i => i.sprite == desk.IconActive ? "active"
            : i.sprite == desk.IconReady ? "ready" : i.sprite == desk.IconComplete ? "complete" : "none"));

        Assert.Equal(3, manager.ActiveQuests.Count);
        Assert.Equal("active,active,active", Icons());
        GiveGoods(player, 2);
        // After GiveGoods with 2, all three quests read ready.
        Assert.Equal("ready,ready,ready", Icons());
        // A completed quest shows at the desk's next refresh, here an item change.
        player.Tasks.QuestComplete(manager.ActiveQuests[0]);
        GiveGoods(player, 1);
        Assert.Equal("complete,ready,ready", Icons());
        manager.Refresh();
        // After Refresh the slot that read complete shows ready again.
        Assert.Equal("ready,ready,ready", Icons());

        // Below its level the manager shows nothing.
        manager.RequiredLevel = 2;
        GiveGoods(player, 1);
        // Level 2 is above the player's level, so every icon reads none.
        Assert.Equal("none,none,none", Icons());
    }
}
