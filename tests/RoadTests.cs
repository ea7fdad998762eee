using System;
using System.Collections.Generic;
using System.Linq;
using Mimenia.SDK.GUI;
using Mimenia.SDK.Road;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Stations;

public class RoadTests
{
    const int Coins = 1;

    /// <summary>
    /// Taps the shop button and the road's row with the pointer held at _from, drags to _to and lets go.
    /// </summary>
    static void Drag(string _road, Vector2 _from, Vector2 _to)
    {
        Press(UIMainInterface.MainInterface, "shopButton");
        Input.mousePosition = _from;
        Input.mouseButtons.Add(0);
        Press(Rows().First(r => ((Text) r.Get("nameText")).text == _road), "button");
        Engine.Step();
        Input.mousePosition = _to;
        Engine.Step();
        Input.mouseButtons.Remove(0);
        Engine.Step();
    }

    static IEnumerable<ShopItemPrefab> Rows()
    {
        return ((GUIList) Town.Window<ShopWindow>().Get("itemsList")).entries.OfType<ShopItemPrefab>();
    }

    [Fact]
    public void TheShopListsTheRoadsAndAPickedRoadIsDraggedLaidChargedAndDrivenOn()
    {
        var items = Town.Start().Items;
        int cells = TheRoad.Instance.Points.Count;
        Press(UIMainInterface.MainInterface, "shopButton");
        Assert.Equal(new[] { "Highway 10", "Path 4" }, Rows().Select(r => ((Text) r.Get("nameText")).text + " " + ((ShopItemDescriptionPrefab) r.Get("priceLine")).countText.text));

        // From the road at (6, 0) to 5 tiles away: the mill at (6, 2) gets its road point on the new run.
        Drag("Highway", new Vector2(6, 0), new Vector2(6, 5));
        Assert.False(Town.Window<ShopWindow>().IsOpened);
        Assert.Equal((cells + 5, 150), (TheRoad.Instance.Points.Count, items.ItemCount(Coins)));
        // A car that draws the mill drives the new run to it.
        Func<bool> toMill = () => CarSpawner.Instance.Existing.Any(c => ((Queue<Vector3>) c.Get("route")).Contains(new Vector3(6, 0, 2)));
        for (int second = 0; second < 200 && !toMill(); second++)
            Engine.Advance(1);
        Assert.True(toMill());

        items.RemoveItem(Coins, 148, null, Mimenia.SDK.Plugins.StatisticTag.GAME);
        Drag("Path", new Vector2(12, 12), new Vector2(12, 12));
        Assert.Equal(Coins, Town.Window<UIBank>().Page);
        Assert.Equal((0, 2), (Path.Instance.Points.Count, items.ItemCount(Coins)));
    }

    [Fact]
    public void OutsideTheTownNothingIsLaidAndTheFootpathStartsAtItsDrop()
    {
        var items = Town.Start().Items;
        int cells = TheRoad.Instance.Points.Count;

        Drag("Highway", new Vector2(30, 30), new Vector2(30, 30));
        Assert.Equal((cells, 200), (TheRoad.Instance.Points.Count, items.ItemCount(Coins)));

        // The footpath is apart from the road: its first cell is the drop.
        Drag("Path", new Vector2(12, 12), new Vector2(12, 12));
        Assert.Equal(new[] { new Vector3(12, 0, 12) }, new List<Vector3>(Path.Instance.Points.Keys));
        Assert.Equal(196, items.ItemCount(Coins));
    }

    [Fact]
    public void CarsDriveToATargetAndOutUpToTheLevelCapAndAreDespawned()
    {
        var player = Town.Start();
        var spawner = CarSpawner.Instance;
        // The start's spawn and the respawner each send a car after a second: the level 1 cap.
        Engine.Advance(1.1f);
        Assert.Equal(2, spawner.CommonCount);
        var car = (TownUnit) spawner.Existing[0];
        var route = new List<Vector3>((Queue<Vector3>) car.Get("route"));
        Assert.Equal(MarketScene.OutPoint, route[route.Count - 1]);
        // It drives to a target's road point (the field's or the mill's) and turns there for the way out.
        int turn = Enumerable.Range(0, route.Count - 1).First(i => route[i] == route[i + 1]);
        Assert.Contains(route[turn], new[] { new Vector3(2, 0, 0), new Vector3(6, 0, 0) });

        int most = 0, gone = 0;
        for (int second = 0; second < 40; second++)
        {
            int before = spawner.CommonCount;
            Engine.Advance(1f);
            most = Mathf.Max(most, spawner.CommonCount);
            gone += Mathf.Max(0, before - spawner.CommonCount);
        }
        // Cars that drove out were despawned and their objects spawned again.
        Assert.Equal(2, most);
        Assert.True(gone >= 2);
        Assert.Equal(2, PoolManager.Pools["Mobs"].transform.childCount);

        // The cap is the last setting whose level is reached.
        player.level = 2;
        int atTwo = spawner.CurrentCount;
        player.level = 3;
        Assert.Equal((2, 3), (atTwo, spawner.CurrentCount));
        Assert.Empty(Engine.Exceptions);

        // A destroyed spawner leaves the load and visibility events.
        GameObject.Destroy(spawner.gameObject);
        Engine.Step();
        Assert.DoesNotContain(spawner, Town.Listeners());
    }
}
