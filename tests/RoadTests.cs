using System.Collections.Generic;
using System.Linq;
using Mimenia.SDK.GUI;
using Mimenia.SDK.Road;
using UnityEngine;
using Xunit;

public class RoadTests
{
    const int Coins = 1;

    /// <summary>
    /// Takes a road builder from the pointer at _from, drags it to _to and lets it go.
    /// </summary>
    static EntityRoadBuilder Drag(string _road, Vector2 _from, Vector2 _to)
    {
        Input.mousePosition = _from;
        Input.mouseButtons.Add(0);
        var builder = EntityRoadBuilder.CreateDraggable(EntityDatabase.instance[_road]);
        Engine.Step();
        Input.mousePosition = _to;
        Engine.Step();
        Assert.Equal(new Vector3(_to.x, 0, _to.y), builder.ViewObjectPosition);
        Input.mouseButtons.Remove(0);
        Engine.Step();
        return builder;
    }

    [Fact]
    public void DroppedBuilderLaysARunFromTheRoadAndChargesPriceTimesTiles()
    {
        var items = Town.Start().Items;
        int cells = TheRoad.Instance.Points.Count;

        var builder = Drag("Highway", new Vector2(5, 6), new Vector2(3, 6));
        Assert.True(builder.IsDestroyed);
        Assert.Equal(cells + 6, TheRoad.Instance.Points.Count);
        Assert.True(TheRoad.Instance.Points.ContainsKey(new Vector3(3, 0, 6)));
        Assert.Equal(140, items.ItemCount(Coins));

        // The footpath is apart from the road: its first cell is the drop.
        Drag("Path", new Vector2(12, 12), new Vector2(12, 12));
        Assert.Equal(new[] { new Vector3(12, 0, 12) }, new List<Vector3>(Path.Instance.Points.Keys));
        Assert.Equal(136, items.ItemCount(Coins));
    }

    [Fact]
    public void ShortOfCoinsOrOutsideTheTownNothingIsLaid()
    {
        var items = Town.Start().Items;
        int cells = TheRoad.Instance.Points.Count;

        Drag("Highway", new Vector2(30, 30), new Vector2(30, 30));
        Assert.Equal((cells, 200), (TheRoad.Instance.Points.Count, items.ItemCount(Coins)));

        items.RemoveItem(Coins, 150, null, Mimenia.SDK.Plugins.StatisticTag.GAME);
        var builder = Drag("Highway", new Vector2(10, 10), new Vector2(10, 10));
        Assert.Equal((cells, 50), (TheRoad.Instance.Points.Count, items.ItemCount(Coins)));
        Assert.Equal(Coins, GUIManager.Instance.GetWindow<UIBank>().Page);
        Assert.Null(builder.ViewGameObject);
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
    }
}
