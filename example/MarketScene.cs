using System;
using System.Reflection;
using Mimenia.SDK.GUI;
using Mimenia.SDK.Road;
using UnityEngine;

/// <summary>
/// The trader's, the roads' and the traffic's part of the first scene: the festival, storage and
/// progress windows, the camera, the A* grid, the road and the footpath, and the car spawner with
/// its car prefab. Built before the player loads, as a scene's objects wake first.
/// </summary>
public static class MarketScene
{
    /// <summary>
    /// The road as laid in the scene: along z = 0 from x = 0 to 16, where cars come in and go out.
    /// </summary>
    public static readonly Vector3 InPoint = new Vector3(0, 0, 0), OutPoint = new Vector3(16, 0, 0);

    public static void Build()
    {
        var gui = GUIManager.Instance;
        BuildFestival(gui);

        new GameObject("AstarPath").AddComponent<AstarPath>();
        var road = new GameObject("Road").AddComponent<TheRoad>();
        for (int x = (int) InPoint.x; x <= OutPoint.x; x++)
        {
            var cell = new Vector3(x, 0, 0);
            road.Points[cell] = new TheRoad.RoadPoint(cell);
        }
        new GameObject("Footpath").AddComponent<Path>();
        // The roads' look, a map object standing off the map as a prefab.
        var look = new GameObject("RoadView");
        look.transform.position = new Vector3(-1000, 0, -1000);
        look.AddComponent<MapObject>();
        EntityDatabase.instance["Highway"].prefab = look;
        EntityDatabase.instance["Path"].prefab = look;
        BuildTraffic();
    }

    /// <summary>
    /// The goods loader inside the storage window, once that is built.
    /// </summary>
    public static void BuildLoader()
    {
        var storage = GUIManager.Instance.GetWindow<UINewStorage>();
        Prefabs.Make<UILoadGoods>(storage.transform, _loader => Prefabs.Set(_loader, "closeButton", Prefabs.Get(storage, "closeButton")));
    }

    static void BuildFestival(GUIManager _gui)
    {
        var window = Prefabs.Make<UINewFestivalInterface>(_gui.transform);
        // The box's Owner is set before the rest is filled.
        var holder = new GameObject("FestivalBoxItem");
        holder.SetActive(false);
        var box = holder.AddComponent<FestivalBoxItem>();
        box.Owner = window;
        Prefabs.Fill(box);
        var modes = new GameObject[5];
        for (int i = 0; i < modes.Length; i++)
            modes[i] = Prefabs.Child(box, "Mode" + i).gameObject;
        Prefabs.Set(Prefabs.Get(box, "modeSwitcher"), "modes", modes);
        // The unload button belongs to the loaded look.
        ((Component) Prefabs.Get(box, "unloadButton")).transform.SetParent(modes[1].transform, false);
        ((GUIList) Prefabs.Get(window, "itemList")).template = box;
        var tabs = (GroupLayoutPool) Prefabs.Get(window, "tabs");
        tabs.template = SceneExtend.Row<TabItem>().gameObject;
        // The prefab holds its two tabs before its Start sets them up.
        tabs.getElement(1, true, false);
    }

    static void BuildTraffic()
    {
        var car = new GameObject("Car");
        car.SetActive(false);
        car.AddComponent<TownUnit>();

        var go = new GameObject("CarSpawner");
        go.SetActive(false);
        var spawner = go.AddComponent<CarSpawner>();
        spawner.Cars = new[] { car.GetComponent<TownUnit>() };
        spawner.PossibleTargets = new[] { Mimenia.SDK.Entities.EntityCategory.Farm, Mimenia.SDK.Entities.EntityCategory.Factory };
        spawner.InPoint = InPoint;
        spawner.OutPoint = OutPoint;
        // Two cars from level 1, three from level 3.
        var type = typeof(CarSpawner).GetNestedType("CarLevelSettings", BindingFlags.NonPublic);
        var settings = Array.CreateInstance(type, 2);
        settings.SetValue(Activator.CreateInstance(type, 1, 2), 0);
        settings.SetValue(Activator.CreateInstance(type, 3, 3), 1);
        Prefabs.Set(spawner, "Settings", settings);
        go.SetActive(true);
    }
}
