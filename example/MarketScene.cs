using System;
using System.Collections.Generic;
using System.Reflection;
using Mimenia.SDK;
using Mimenia.SDK.GUI;
using Mimenia.SDK.Items;
using Mimenia.SDK.Tools;
using Mimenia.SDK.Road;
using UnityEngine;
using UnityEngine.UI;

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

    static Transform Node(Component _parent, string _name)
    {
        var go = new GameObject(_name);
        go.transform.SetParent(_parent.transform, false);
        return go.transform;
    }

    /// <summary>
    /// A behaviour on a new inactive object, its Owner set before the rest is filled.
    /// </summary>
    static T Make<T>(Transform _parent, Action<T> _wire = null) where T : Component
    {
        var go = new GameObject(typeof(T).Name);
        go.SetActive(false);
        if (_parent != null)
            go.transform.SetParent(_parent, false);
        var behaviour = go.AddComponent<T>();
        if (_wire != null)
            _wire(behaviour);
        return SceneExtend.Fill(behaviour);
    }

    public static void Build()
    {
        // Static hooks outlive a scene; the tabs' one is the window's while it is open.
        TabItem.onClick = null;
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
        Make<UILoadGoods>(storage.transform, _loader => Scene.Wire(_loader, "closeButton", Prefabs.Get(storage, "closeButton"))).gameObject.SetActive(true);
    }

    static void BuildFestival(GUIManager _gui)
    {
        var window = Make<UINewFestivalInterface>(_gui.transform);
        var box = Make<FestivalBoxItem>(null, _box => _box.Owner = window);
        var modes = new GameObject[5];
        for (int i = 0; i < modes.Length; i++)
            modes[i] = Node(box, "Mode" + i).gameObject;
        Scene.Wire(Prefabs.Get(box, "modeSwitcher"), "modes", modes);
        // The unload button belongs to the loaded look.
        ((Component) Prefabs.Get(box, "unloadButton")).transform.SetParent(modes[1].transform, false);
        ((GUIList) Prefabs.Get(window, "itemList")).template = box;
        var tabs = (GroupLayoutPool) Prefabs.Get(window, "tabs");
        tabs.template = Make<TabItem>(null).gameObject;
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
        Scene.Wire(spawner, "Settings", settings);
        go.SetActive(true);
    }

    #region Run

    static void Press(object _owner, string _button)
    {
        ((Button) Prefabs.Get(_owner, _button)).onClick.Invoke();
    }

    static FestivalBoxItem[] Boxes(UINewFestivalInterface _window)
    {
        return _window.GetComponentsInChildren<FestivalBoxItem>();
    }

    static string Held(int _id)
    {
        return ItemDatabase.instance[_id].name + " " + Player.Current.Items.ItemCount(_id);
    }

    /// <summary>
    /// The trader's buy and sell sides, a road laid from the pointer and the cars on it, as a player
    /// would; prints what ran.
    /// </summary>
    public static void Run()
    {
        var player = Player.Current;
        var gui = GUIManager.Instance;
        var trader = (EntityTrader) player.Entities.GetEntity("trader");
        player.Items.AddItem(1, 200, null, Mimenia.SDK.Plugins.StatisticTag.GAME);
        // The trader's wait runs on the wall clock, its window on the game clock: both read now.
        Clocks.time = Clocks.ToTime(DateTime.UtcNow);
        var window = gui.OpenWindow<UINewFestivalInterface>(trader);
        Engine.Step();
        Console.WriteLine("== trader, buy tab: " + string.Join(", ", trader.Items.ConvertAll(i => i + " for " + trader.GetBuyPrice(i).Count)) + "; " + Held(1));
        Boxes(window)[0].OnTap();
        Console.WriteLine("bought the first: " + trader.Items[0].IsBought + ", " + Held(1) + ", " + Held(trader.Items[0].id));
        Boxes(window)[Boxes(window).Length - 1].OnTap();
        Press(window, "actionButton");
        Console.WriteLine("a stock slot and a restock for gems: " + trader.Items.Count + " goods, " + Held(2));
        player.Items.RemoveItem(1, player.Items.ItemCount(1), null, Mimenia.SDK.Plugins.StatisticTag.GAME);
        Boxes(window)[0].OnTap();
        Console.WriteLine("no coins: bought " + trader.Items[0].IsBought + ", bank on page " + gui.GetWindow<UIBank>().Page);
        gui.GetWindow<UIBank>().Close();

        window.GetComponentsInChildren<TabItem>()[1].OnClick();
        Console.WriteLine("== sell tab: " + Boxes(window).Length + " boxes, sell shown " + ((Button) Prefabs.Get(window, "actionButton")).gameObject.activeSelf);
        Boxes(window)[0].OnTap();
        var loader = UILoadGoods.Instance;
        loader.SelectItem(ItemDatabase.instance[4]);
        Press(loader, "upButton");
        Press(loader, "upButton");
        Press(loader, "downButton");
        Press(loader, "sendOrder");
        Console.WriteLine("loaded by the picker (up, up, down, send): " + ((Text) Prefabs.Get(Boxes(window)[0], "countText")).text + " wheat, storage open "
            + gui.GetWindow<UINewStorage>().IsOpened + ", wait " + ((Text) Prefabs.Get(window, "bottomSubmessage")).text);
        Press(window, "actionButton");
        Console.WriteLine("sold: " + Held(4) + ", rewards " + string.Join(", ", trader.Reward) + ", away " + !trader.IsAvailable + " for " + trader.NextAvailableDuration + " s");
        gui.OpenWindow<UINewFestivalInterface>(trader);
        var wait = gui.GetWindow<UIProgressInterface>();
        Console.WriteLine("reopened: paid wait " + wait.IsOpened + ", " + ((Text) Prefabs.Get(wait, "timerText")).text + " left, speed-up " + ((Text) Prefabs.Get(wait, "speedUpPriceText")).text + " gems");
        Press(wait, "speedUpButton");
        Console.WriteLine("sped up: back " + trader.IsAvailable + ", " + Held(2));
        Boxes(window)[0].OnTap();
        Console.WriteLine("reward collected: " + Held(1) + ", left " + trader.Reward.Count);
        Boxes(window)[Boxes(window).Length - 1].OnTap();
        Console.WriteLine("a sell slot: " + trader.MaxSellItems + " slots, " + Held(2));
        window.Close();

        player.Deserialize(player.Serialize());
        trader = (EntityTrader) player.Entities.GetEntity("trader");
        Console.WriteLine("saved and loaded: stock " + string.Join(", ", trader.Items) + ", paid slots " + trader.BuyPaidSlotCount + " and " + trader.SellPaidSlotCount);

        // A highway from the pointer: held at x 5, z 6, moved to x 3, let go.
        player.Items.AddItem(1, 100, null, Mimenia.SDK.Plugins.StatisticTag.GAME);
        Input.mousePosition = new Vector3(5, 6, 0);
        Input.mouseButtons.Add(0);
        var builder = EntityRoadBuilder.CreateDraggable(EntityDatabase.instance["Highway"]);
        Engine.Step();
        Input.mousePosition = new Vector3(3, 6, 0);
        Engine.Step();
        Console.WriteLine("== road builder follows the pointer to " + builder.ViewObjectPosition);
        Input.mouseButtons.Remove(0);
        Engine.Step();
        Console.WriteLine("dropped: road cells " + TheRoad.Instance.Points.Count + ", " + Held(1));

        var spawner = CarSpawner.Instance;
        int most = 0, gone = 0;
        for (int second = 0; second < 60; second++)
        {
            int before = spawner.CommonCount;
            Engine.Advance(1f);
            most = Math.Max(most, spawner.CommonCount);
            gone += Math.Max(0, before - spawner.CommonCount);
        }
        Console.WriteLine("== cars in a minute: up to " + most + " of " + spawner.CurrentCount + " on the road, " + gone + " drove out and despawned");
        foreach (var e in Engine.Exceptions)
            Console.WriteLine("exception: " + e.Message);
    }

    #endregion
}
