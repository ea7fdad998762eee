/*
 * Drives producers. A recipe dragged from the feed window onto a producer pays its inputs and
 * joins the job queue; finished jobs wait as drops until a tap collects them. The task panel
 * speeds up the running job or buys queue slots with gems. Counts rest on 6 wheat, 20 gems, and a
 * flour recipe of 2 wheat taking 30 seconds.
 */
using Mimenia.SDK;
using Mimenia.SDK.Entities;
using Mimenia.SDK.GUI;
using Mimenia.SDK.Plugins;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class ProductionTests
{
    const int Gems = 2, Flour = 5;

    [Fact]
    public void TaskPanelSpeedsTheJobWithGemsAndBuysSlots()
    {
        var player = Town.Start();
        var mill = player.Entities.GetEntity("mill");
        var jobs = mill.GetData<ComponentJobQueueData>();
        var at = mill.ViewObjectWorldPosition;
        // Two queued by a drag; a tap on the busy mill shows its queue.
        Map.Tap(mill.ViewGameObject);
        Town.Drag((ReceipeItem) ((GUIList) Town.Window<SowOrHarwestInterface>().Get("RecieptItems")).getElement(0, false), at, at + Vector3.right * 0.1f);
        Map.Tap(mill.ViewGameObject);
        var panel = GUIManager.Instance.GetComponentInChildren<TaskPanel>(true);
        Engine.Step();
        // 30 seconds remain, or 1 gem to finish now.
        Assert.Equal(("30s", "1"), (panel.TimerText.text, panel.boostPrice.text));

        panel.SpeedUpButton.onClick.Invoke();
        // Speeding up costs 1 gem and moves the running job to the drops, leaving one job queued.
        Assert.Equal((19, 1, 1), (player.Items.ItemCount(Gems), jobs.GetDrop().Length, jobs.GetJobs().Count));

        // Two basic slots of four: the third costs 10 gems, the fourth 20, more than is left.
        var buy = (Button) ((TaskItem) panel.SlotItemsList.getElement(3, false)).Get("buyButton");
        buy.onClick.Invoke();
        // 19 - 10 leaves 9 gems and three slots.
        Assert.Equal((3, 9), (jobs.GetQueueSlots(), player.Items.ItemCount(Gems)));
        buy = (Button) ((TaskItem) panel.SlotItemsList.getElement(4, false)).Get("buyButton");
        Assert.Equal("20", ((Text) ((TaskItem) panel.SlotItemsList.getElement(4, false)).Get("priceText")).text);
        buy.onClick.Invoke();
        // At 20 gems against 9 held the slot is not bought, and the bank opens instead.
        Assert.Equal(3, jobs.GetQueueSlots());
        Assert.True(GUIManager.Instance.GetWindow<UIBank>().IsOpened);
    }

    [Fact]
    public void RecipeDraggedOntoTheProducerIsPaidAndQueuedAndTheBasketClaims()
    {
        var player = Town.Start();
        var mill = player.Entities.GetEntity("mill");
        var jobs = mill.GetData<ComponentJobQueueData>();
        var at = mill.ViewObjectWorldPosition;
        Map.Tap(mill.ViewGameObject);
        var feed = Town.Window<SowOrHarwestInterface>();
        var flour = (ReceipeItem) ((GUIList) feed.Get("RecieptItems")).getElement(0, false);
        Assert.Equal(Flour, flour.ItemId);

        // Each move over the mill queues one more, up to the slots and one: three, for six wheat.
        Town.Drag(flour, at, at + Vector3.right * 0.1f, at, at + Vector3.right * 0.1f);
        // Three jobs of 2 wheat each use all 6, and the feed window closes after the drop.
        Assert.Equal((3, 0), (jobs.GetJobs().Count, player.Items.ItemCount(4)));
        Assert.False(feed.IsOpened);

        // A tap claims what is done.
        Engine.Advance(31f);
        Map.Tap(mill.ViewGameObject);
        // After 31 seconds the first job is done; the tap moves its flour into the store without
        // reopening the window.
        Assert.Equal((1, 0, false), (player.Items.ItemCount(Flour), jobs.GetDrop().Length, feed.IsOpened));

        // Out of wheat: the drop shows the queue to buy a slot instead.
        Map.Tap(mill.ViewGameObject);
        Town.Drag(flour, at);
        // Still two jobs, so the drag queued nothing.
        Assert.Equal(2, jobs.GetJobs().Count);
        Assert.True(GUIManager.Instance.GetComponentInChildren<TaskPanel>(true).gameObject.activeSelf);

        // A full storage takes nothing and offers to extend it.
        Engine.Advance(30f);
        // Capping storage at the current usage leaves no room for the next drop.
        player.Items.StorageSize = player.Items.StorageUsed;
        Map.Tap(mill.ViewGameObject);
        Town.Drag((ReceipeItem) feed.Get("harvestItem"), at);
        // The finished flour stays in the drop rather than entering the store.
        Assert.Equal(1, jobs.GetDrop().Length);
        Assert.True(GUIManager.Instance.GetWindow<UIExtendStorageInterface>().IsOpened);
    }

    [Fact]
    public void RecipeAboveThePlayersLevelIsLockedAndShowsThatLevel()
    {
        var player = Town.Start();
        var bakery = player.Entities.Create(EntityDatabase.instance["bakery"], new Vector3(12, 0, 4));
        bakery.ViewGameObject.AddComponent<BoxCollider>();
        player.Items.AddItem(Flour, 2, null, StatisticTag.JOB);
        Map.Tap(bakery.ViewGameObject);
        var feed = Town.Window<SowOrHarwestInterface>();
        var bread = (ReceipeItem) ((GUIList) feed.Get("RecieptItems")).getElement(0, false);

        var flour = (ReceipeItem) ((GUIList) feed.Get("RecieptItems")).getElement(1, false);

        // Each recipe row shows the level it needs, lv2 for bread and lv3 for flour, both above
        // the starting level.
        Assert.Equal(("lv2", "lv3"), (((Text) bread.Get("needLevelText")).text, ((Text) flour.Get("needLevelText")).text));
        Town.Drag(bread, bakery.ViewObjectWorldPosition);
        // A locked recipe queues nothing, even with 2 flour added beforehand.
        Assert.False(bakery.GetData<ComponentJobQueueData>().GotJob());
    }
}
