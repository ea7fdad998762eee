/*
 * Drives building repairs through taps and window buttons. It covers paying a price, falling back
 * to the gem shortage offer, the tent and progress window while building, the finishing dialog and
 * the production that follows. Engine.Advance moves game time, so each wait must outlast the step
 * it passes. The coin and gem counts asserted rely on what a fresh Town.Start gives.
 */
using System.Collections.Generic;
using Mimenia.SDK;
using Mimenia.SDK.Entities;
using Mimenia.SDK.GUI;
using Mimenia.SDK.Items;
using Mimenia.SDK.Plugins;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RepairTests
{
    const int Coins = 1, Gems = 2, Experience = 3, Planks = 8;

    /// <summary>
    /// Presses the first button found in the open UIDialog, which confirms both the finishing step
    /// and the level-checked repair.
    /// </summary>
    static void PressDialogButton()
    {
        Town.Window<UIDialog>().GetComponentInChildren<UIDialogButton>().Button.onClick.Invoke();
    }

    [Fact]
    public void HouseIsPaidBuiltUnderATentFinishedAndProduces()
    {
        var player = Town.Start();
        var items = player.Items;
        var cottage = (EntityHouse) player.Entities.GetEntity("cottage");

        items.AddItem(Planks, 1, null, StatisticTag.GAME);
        Map.Tap(cottage.ViewGameObject);
        Assert.True(Town.Window<UIDefaultNeedItem>().IsOpened);
        ((Button) Town.Window<UIDefaultNeedItem>().Get("okButton")).onClick.Invoke();
        // A plank short: the shortage window lists them with their gem price and buys them, the coins are taken.
        var offer = Town.Window<UINeedResourcesInterface>();
        var row = ((GUIList) offer.Get("itemsList")).getElement<ItemPrefab>(0, false);
        // The row lists one missing plank and the price text reads 1, matching the single gem
        // spent below.
        Assert.Equal((Planks, "1", "1"), (row.ItemId, row.countText.text, ((Text) offer.Get("priceText")).text));
        Stations.Press(offer, "acceptButton");
        Assert.True(cottage.IsRepairing);
        // A fresh town holds 200 coins, so 180 means the repair took 20 coins on top of the plank
        // bought with a gem.
        Assert.Equal(180, items.ItemCount(Coins));
        Assert.Equal((19, 0), (items.ItemCount(Gems), items.ItemCount(Planks)));
        Assert.NotNull(cottage.ViewGameObject.GetComponent<TentGenerator>());

        Map.Tap(cottage.ViewGameObject);
        Assert.True(Town.Window<UIProgressInterface>().IsOpened);
        // 61 seconds outlasts the build, and the progress window closes by itself when the timer
        // ends.
        Engine.Advance(61f);
        Assert.False(Town.Window<UIProgressInterface>().IsOpened);

        Map.Tap(cottage.ViewGameObject);
        Assert.True(Town.Window<UIDialog>().IsOpened);
        PressDialogButton();
        Assert.True(cottage.IsRepaired);
        Assert.Equal(5, items.ItemCount(Experience));
        Engine.Advance(1.5f);
        // The mode switches only after a short delay, which is why 1.5 s is advanced before the
        // check.
        Assert.Equal(1, cottage.ViewGameObject.GetComponent<EntityModeSwitcher>().Mode);

        var jobs = cottage.GetData<ComponentJobQueueData>();
        Assert.Equal(Coins, jobs.GetCurrentJob().ID);
        // After 31 s the coin job's drop is ready. Claiming it adds 10 coins (180 to 190), and the
        // queue then starts another job.
        Engine.Advance(31f);
        Assert.True(jobs.ClaimDropAll());
        Assert.Equal(190, items.ItemCount(Coins));
        Assert.True(jobs.GotJob());
    }

    [Fact]
    public void RepairChecksLevelAndAreaAndCoinsAloneRepairAtOnce()
    {
        var player = Town.Start();
        var shed = (EntityRepairableProducer) player.Entities.GetEntity("shed");

        Map.Tap(shed.ViewGameObject);
        // Below the level the shed only shows a floating message, and no dialog opens.
        Assert.Equal("Reach level 6 first", SoaringText.instance.Message);
        Assert.False(Town.Window<UIDialog>().IsOpened);
        // A house on the locked hill needs the hill's level.
        AreaManager.FindArea(new Vector3(25, 0, 5)).IsClickable = false;
        var hillHouse = (EntityHouse) player.Entities.Create(EntityDatabase.instance["cottage"], new Vector3(25, 0, 5));
        Map.Tap(hillHouse.ViewGameObject);
        Assert.Equal("Reach level 5 first", SoaringText.instance.Message);

        // This amount lifts the player far enough that the shed's dialog opens on the next tap.
        player.Items.AddItem(Experience, 3100, null, StatisticTag.EXPERIENCE, ProcessMethod.NoCheck);
        Map.Tap(shed.ViewGameObject);
        Assert.True(Town.Window<UIDialog>().IsOpened);
        PressDialogButton();
        Assert.True(shed.IsRepaired);
        // Coins fall from 200 to 170: the shed took only coins and was repaired at once, with no
        // build wait.
        Assert.Equal((170, 2), (player.Items.ItemCount(Coins), player.Items.ItemCount(Experience)));
        Assert.Equal(1, shed.ViewGameObject.GetComponent<EntityModeSwitcher>().Mode);

        // Declining the price leaves the house broken.
        Map.Tap(hillHouse.ViewGameObject);
        ((Button) Town.Window<UIDefaultNeedItem>().Get("cancelButton")).onClick.Invoke();
        Assert.False(hillHouse.IsRepairing || Town.Window<UIDefaultNeedItem>().IsOpened);

        // The planks accepted for gems with too few gems: the gem bank opens and nothing is paid.
        player.Items.RemoveItem(Gems, player.Items.ItemCount(Gems), null, StatisticTag.GAME);
        Map.Tap(hillHouse.ViewGameObject);
        ((Button) Town.Window<UIDefaultNeedItem>().Get("okButton")).onClick.Invoke();
        var offer = Town.Window<UINeedResourcesInterface>();
        Stations.Press(offer, "acceptButton");
        // When payment fails, the bank opens on its gem page, the offer closes and no repair
        // starts.
        Assert.Equal((Gems, false, false), (Town.Window<UIBank>().Page, offer.IsOpened, hillHouse.IsRepairing));
        Assert.Equal(170, player.Items.ItemCount(Coins));
    }

    [Fact]
    public void RepairBoatWindowListsTheNeedsAndUpgradeRunsTheCallback()
    {
        Town.Start();
        bool upgraded = false;

        // Two needs give two list rows. The callback only sets a flag, so the test can see that
        // Upgrade ran it.
        UIRepairBoatInterface.Show(new List<Item> { new Item(Planks, 3), new Item(Coins, 40) }, () => upgraded = true);
        var window = Town.Window<UIRepairBoatInterface>();
        Assert.Equal(2, ((GUIList) window.Get("needsPrefab")).Count);
        ((Button) window.Get("upgradeButton")).onClick.Invoke();

        Assert.True(upgraded);
        Assert.False(window.IsOpened);
    }
}
