using System.Linq;
using Mimenia.SDK;
using Mimenia.SDK.Entities;
using Mimenia.SDK.GUI;
using Mimenia.SDK.Plugins;
using UnityEngine;
using Xunit;

public class PlantTests
{
    const int Gems = 2, Berries = 9, Water = 10;

    [Fact]
    public void DeadPlantIsRevivedByItsItemBoughtWhenShort()
    {
        var player = Town.Start();
        var bush = (EntityPlant) player.Entities.GetEntity("berry_bush");
        var jobs = bush.GetData<ComponentJobQueueData>();
        Assert.True(bush.IsDead);
        Assert.False(jobs.GotJob());

        // No water: the drop buys it with gems and the plant grows again.
        Map.Tap(bush.ViewGameObject);
        var window = Town.Window<UIPlantsInterface>();
        var water = (ReceipeItem) ((GUIList) window.Get("RecieptItems")).getElement(0, false);
        Assert.Equal(Water, water.ItemId);
        Town.Drag(water, bush.ViewObjectWorldPosition);
        Stations.Press(GUIManager.Instance.GetWindow<UINeedResourcesInterface>(), "acceptButton");
        Assert.False(bush.IsDead);
        Assert.True(jobs.GotJob());
        Assert.Equal(19, player.Items.ItemCount(Gems));

        // Picking the berries withers it again; with water held the water is taken instead.
        Engine.Advance(41f);
        Map.Tap(bush.ViewGameObject);
        Assert.False(window.IsOpened);
        Assert.Equal((true, 3), (bush.IsDead, player.Items.ItemCount(Berries)));
        player.Items.AddItem(Water, 1, null, StatisticTag.WATER);
        Map.Tap(bush.ViewGameObject);
        // The drag goes on across the cottage, which is not a plant, and passes over it.
        Town.Drag(water, bush.ViewObjectWorldPosition, player.Entities.GetEntity("cottage").ViewObjectWorldPosition);
        Assert.Empty(Engine.Exceptions);
        Assert.Equal((false, 0, 19), (bush.IsDead, player.Items.ItemCount(Water), player.Items.ItemCount(Gems)));
    }
}
