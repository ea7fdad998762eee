using System;
using System.Collections.Generic;
using Mimenia.SDK;
using Mimenia.SDK.Entities;
using Mimenia.SDK.GUI;
using Mimenia.SDK.Items;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The start's repairs, production, farm and debris: their view prefabs, windows and entities.
/// </summary>
public static class FarmScene
{
    static T Child<T>(GameObject _parent, string _name, bool _active = true) where T : Component
    {
        var go = new GameObject(_name);
        go.transform.SetParent(_parent.transform, false);
        go.SetActive(_active);
        return go.AddComponent<T>();
    }

    static GUIList ItemList(GameObject _parent, string _name)
    {
        var list = Child<GUIList>(_parent, _name);
        var row = Child<ItemPrefab>(list.gameObject, "Item", false);
        row.image = row.gameObject.AddComponent<Image>();
        row.countText = Child<Text>(row.gameObject, "Count");
        list.template = row;
        return list;
    }

    /// <summary>
    /// Prefabs stand far off the map so no drag meets them.
    /// </summary>
    static GameObject Prefab(string _name)
    {
        var go = new GameObject(_name);
        go.transform.position = new Vector3(-1000, 0, -1000);
        return go;
    }

    public static void Build()
    {
        var entities = EntityDatabase.instance;

        var building = Prefab("RepairView");
        building.AddComponent<BoxCollider>();
        var modes = new GameObject[3];
        for (int i = 0; i < modes.Length; i++)
            modes[i] = Child<SpriteRenderer>(building, "Mode" + i).gameObject;
        Scene.Wire(building.AddComponent<EntityModeSwitcher>(), "modes", modes);
        entities["cottage"].prefab = building;
        entities["shed"].prefab = building;
        entities["sea_rubbish"].prefab = Prefab("RubbishView");
        var bush = Prefab("BushView");
        bush.AddComponent<BoxCollider>();
        entities["berry_bush"].prefab = bush;
        entities["rubble"].prefab = Rubble();

        var tent = Prefab("TentView");
        var tentGenerator = tent.AddComponent<TentGenerator>();
        Scene.Wire(tentGenerator, "tentNode", Child<Transform>(tent, "Tent"));
        Scene.Wire(tentGenerator, "ribbon", Child<SpriteRenderer>(tent, "Ribbon", false).gameObject);
        entities["builder"].prefab = tent;
        EntityBuilder.DatabaseEntry = entities["builder"];

        BuildPens(entities);
        BuildWindows(GUIManager.Instance.gameObject);

        var town = Player.Current.Entities;
        town.Create(entities["cottage"], new Vector3(8, 0, 14));
        town.Create(entities["shed"], new Vector3(12, 0, 14));
        town.Create(entities["pen"], new Vector3(16, 0, 10));
        town.Create(entities["sea_rubbish"], new Vector3(18, 0, 18));
        town.Create(entities["berry_bush"], new Vector3(2, 0, 8));
        town.Create(entities["berry_bush"], new Vector3(4, 0, 8));
        town.Create(entities["rubble"], new Vector3(8, 0, 18));
        // Drags find the producers by their boxes.
        foreach (var name in new[] { "field", "mill" })
            town.GetEntity(name).ViewGameObject.AddComponent<BoxCollider>();
    }

    /// <summary>
    /// The pen walks its animals round a triangle of spots; a cow has a look to squash.
    /// </summary>
    static void BuildPens(EntityDatabase _entities)
    {
        var pen = Prefab("PenView");
        Child<SpriteRenderer>(pen, "Art");
        var path = Child<UnitPathMono>(pen, "Path");
        var spots = new UnitPathPosition[3];
        for (int i = 0; i < spots.Length; i++)
        {
            spots[i] = Child<UnitPathPosition>(path.gameObject, "Spot" + i);
            spots[i].transform.localPosition = new Vector3(i - 1, 0, i == 1 ? 1 : -1);
        }
        var walk = (System.Collections.IList) typeof(UnitPath).GetField("WalkPath", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(path.Path);
        var transition = typeof(UnitPath).GetNestedType("Transition", System.Reflection.BindingFlags.NonPublic);
        for (int i = 0; i < spots.Length; i++)
        {
            var t = Activator.CreateInstance(transition);
            transition.GetField("Start").SetValue(t, spots[i]);
            transition.GetField("End").SetValue(t, spots[(i + 1) % spots.Length]);
            walk.Add(t);
        }
        _entities["pen"].prefab = pen;

        var cow = Prefab("CowView");
        cow.AddComponent<Animator>();
        cow.AddComponent<BoxCollider>();
        var look = Child<UnitAppearance>(cow, "Look");
        look.ScalingNode = look.transform;
        Scene.Wire(look, "animator", look.gameObject.AddComponent<Animator>());
        _entities["cow"].prefab = cow;
    }

    /// <summary>
    /// A heap of three pieces, each with its box and animator, wired while inactive.
    /// </summary>
    static GameObject Rubble()
    {
        var heap = Prefab("RubbleView");
        heap.SetActive(false);
        var pieces = new ClearableObjectItem[3];
        for (int i = 0; i < pieces.Length; i++)
        {
            var piece = new GameObject("Piece" + i);
            piece.transform.SetParent(heap.transform, false);
            piece.transform.localPosition = new Vector3(i - 1, 0, 0);
            pieces[i] = piece.AddComponent<ClearableObjectItem>();
            pieces[i].Collider = piece.AddComponent<BoxCollider>();
            Scene.Wire(pieces[i], "anims", piece.AddComponent<Animator>());
        }
        heap.AddComponent<ClearableObject>().Items = pieces;
        heap.SetActive(true);
        return heap;
    }

    static void BuildWindows(GameObject _gui)
    {
        var need = Child<UIDefaultNeedItem>(_gui, "UIDefaultNeedItem", false);
        Scene.Wire(need, "titleText", Child<Text>(need.gameObject, "Title"));
        Scene.Wire(need, "descriptionText", Child<Text>(need.gameObject, "Text"));
        Scene.Wire(need, "itemsList", ItemList(need.gameObject, "Items"));
        Scene.Wire(need, "okButton", Child<Button>(need.gameObject, "Ok"));
        Scene.Wire(need, "cancelButton", Child<Button>(need.gameObject, "Cancel"));

        var progress = Child<UIProgressInterface>(_gui, "UIProgressInterface", false);
        Scene.Wire(progress, "titleText", Child<Text>(progress.gameObject, "Title"));
        Scene.Wire(progress, "timerText", Child<Text>(progress.gameObject, "Timer"));
        Scene.Wire(progress, "icon", Child<Image>(progress.gameObject, "Icon"));

        var taskPanel = BuildTaskPanel(_gui);
        Feed<SowOrHarwestInterface>(_gui, taskPanel);
        Feed<UIPlantsInterface>(_gui, null);
        Feed<UIClearableObject>(_gui, null);

        var hint = Child<UIReceipeHint>(_gui, "UIReceipeHint", false);
        Scene.Wire(hint, "nameText", Child<Text>(hint.gameObject, "Name"));
        Scene.Wire(hint, "timeText", Child<Text>(hint.gameObject, "Time"));
        Scene.Wire(hint, "componentsList", ItemList(hint.gameObject, "Components"));

        if (Camera.main == null)
            new GameObject("Main Camera").AddComponent<Camera>();
        // The drag icons move over the HUD's canvas.
        if (UIMainInterface.MainInterface == null)
        {
            var canvas = new GameObject("Canvas");
            canvas.AddComponent<RectTransform>();
            canvas.AddComponent<Canvas>();
            var hud = new GameObject("MainInterface");
            hud.SetActive(false);
            hud.transform.SetParent(canvas.transform, false);
            UIMainInterface.MainInterface = hud.AddComponent<UIMainInterface>();
        }

        var boat = Child<UIRepairBoatInterface>(_gui, "UIRepairBoatInterface", false);
        Scene.Wire(boat, "closeButton", Child<Button>(boat.gameObject, "Close"));
        Scene.Wire(boat, "upgradeButton", Child<Button>(boat.gameObject, "Upgrade"));
        Scene.Wire(boat, "needsPrefab", ItemList(boat.gameObject, "Needs"));
        Scene.Wire(boat, "questionText", Child<Text>(boat.gameObject, "Question"));
        Scene.Wire(boat, "titleText", Child<Text>(boat.gameObject, "Title"));
    }

    /// <summary>
    /// A recipe icon, wired while inactive so its Awake finds its parts.
    /// </summary>
    static ReceipeItem RecipeItem(GameObject _parent, string _name)
    {
        var item = Child<ReceipeItem>(_parent, _name, false);
        var go = item.gameObject;
        item.image = Child<Image>(go, "Icon");
        item.countText = Child<Text>(go, "Count");
        Scene.Wire(item, "bg", Child<Image>(go, "Bg"));
        Scene.Wire(item, "myTransform", item.transform);
        Scene.Wire(item, "needLevelText", Child<Text>(go, "NeedLevel"));
        Scene.Wire(item, "lockImage", Child<Image>(go, "Lock"));
        Scene.Wire(item, "decor", new GameObject("Decor"));
        ((GameObject) typeof(ReceipeItem).GetField("decor", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(item)).transform.SetParent(go.transform, false);
        Scene.Wire(item, "sowItemAnim", go.AddComponent<Animator>());
        return item;
    }

    static T Feed<T>(GameObject _gui, TaskPanel _taskPanel) where T : UIFeedBase
    {
        var feed = Child<T>(_gui, typeof(T).Name, false);
        var panel = new GameObject("Panel");
        panel.transform.SetParent(feed.transform, false);
        Scene.Wire(feed, "panel", panel);
        var list = Child<GUIList>(panel, "Receipes");
        list.template = RecipeItem(list.gameObject, "Receipe");
        Scene.Wire(feed, "RecieptItems", list);
        var harvest = RecipeItem(panel, "Harvest");
        harvest.gameObject.SetActive(true);
        Scene.Wire(feed, "harvestItem", harvest);
        Scene.Wire(feed, "taskPanel", _taskPanel);
        return feed;
    }

    static TaskPanel BuildTaskPanel(GameObject _parent)
    {
        var panel = Child<TaskPanel>(_parent, "TaskPanel", false);
        var go = panel.gameObject;
        panel.SpeedUpButton = Child<Button>(go, "SpeedUp");
        panel.titleText = Child<Text>(go, "Title");
        panel.CurrentJobImage = Child<Image>(go, "Job");
        panel.CurrentJobCountText = Child<Text>(go, "JobCount");
        panel.TimerText = Child<Text>(go, "Timer");
        panel.EmptyText = Child<Text>(go, "Empty");
        panel.boostPrice = Child<Text>(go, "Price");
        panel.SpeedupPriceIcon = Child<Image>(go, "PriceIcon");
        panel.SlotItemsList = Child<GUIList>(go, "Slots");
        var cell = Child<TaskItem>(panel.SlotItemsList.gameObject, "Slot", false);
        Scene.Wire(cell, "icon", Child<Image>(cell.gameObject, "Icon"));
        Scene.Wire(cell, "buyButton", Child<Button>(cell.gameObject, "Buy"));
        Scene.Wire(cell, "priceText", Child<Text>(cell.gameObject, "Price"));
        panel.SlotItemsList.template = cell;
        return panel;
    }

    /// <summary>
    /// Repairs the cottage with the player's input: pays (buying the planks), waits, finishes.
    /// </summary>
    public static void Run()
    {
        var player = Player.Current;
        var gui = GUIManager.Instance;
        var cottage = (EntityHouse) player.Entities.GetEntity("cottage");
        Map.Tap(cottage.ViewGameObject);
        ((Button) typeof(UIDefaultNeedItem).GetField("okButton", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
            .GetValue(gui.GetWindow<UIDefaultNeedItem>())).onClick.Invoke();
        gui.GetWindow<UINeedResourcesInterface>().Accept();
        Console.WriteLine("cottage paid: repairing " + cottage.IsRepairing + ", items " + Items(player));
        Engine.Advance(61f);
        Map.Tap(cottage.ViewGameObject);
        gui.GetWindow<UIDialog>().GetComponentInChildren<UIDialogButton>().Button.onClick.Invoke();
        Engine.Advance(1.5f);
        Console.WriteLine("cottage finished: repaired " + cottage.IsRepaired + ", producing "
            + cottage.GetData<ComponentJobQueueData>().GetCurrentJob().AsItem.name + ", items " + Items(player));
    }

    /// <summary>
    /// Presses the item, drags it over the objects at the given points, a frame each, and lets go.
    /// </summary>
    public static void Drag(DragItemPrefab _item, params Vector3[] _points)
    {
        var press = new PointerEventData { position = new Vector2(0, 0), pressPosition = new Vector2(0, 0) };
        Input.mousePosition = new Vector3(-500, 0, -500);
        _item.OnPointerDown(press);
        _item.OnBeginDrag(press);
        foreach (var point in _points)
        {
            Input.mousePosition = point;
            _item.OnDrag(press);
            Engine.Step();
        }
        _item.OnEndDrag(new PointerEventData { position = new Vector2(200, 0), pressPosition = new Vector2(0, 0) });
    }

    /// <summary>
    /// The other jobs: a recipe dragged onto the mill and the basket, a speed-up, a plant revived,
    /// the rubble cleared and a cow fed and milked.
    /// </summary>
    public static void RunFarm()
    {
        var player = Player.Current;
        var gui = GUIManager.Instance;
        var mill = player.Entities.GetEntity("mill");
        var jobs = mill.GetData<ComponentJobQueueData>();
        var at = mill.ViewObjectWorldPosition;
        var feed = gui.OpenWindow<SowOrHarwestInterface>(mill);
        Drag((DragItemPrefab) ((GUIList) Get(feed, "RecieptItems")).getElement(0, false), at, at + Vector3.right * 0.1f);
        Console.WriteLine("mill: queued " + jobs.GetJobs().Count + ", items " + Items(player));
        var panel = gui.GetComponentInChildren<TaskPanel>(true);
        panel.Open();
        panel.Init(jobs);
        panel.SpeedUpButton.onClick.Invoke();
        feed.Open(mill);
        Drag((DragItemPrefab) Get(feed, "harvestItem"), at);
        Console.WriteLine("mill sped up and harvested: queued " + jobs.GetJobs().Count + ", items " + Items(player));

        var bush = (EntityPlant) player.Entities.GetEntity("berry_bush");
        bush.GetData<ComponentJobQueueData>().ClaimDropAll();
        var plants = gui.OpenWindow<UIPlantsInterface>(bush);
        Drag((DragItemPrefab) ((GUIList) Get(plants, "RecieptItems")).getElement(0, false), bush.ViewObjectWorldPosition);
        gui.GetWindow<UINeedResourcesInterface>().Accept();
        Console.WriteLine("berry bush picked, withered and watered: dead " + bush.IsDead + ", items " + Items(player));

        var rubble = player.Entities.GetEntities<EntityClearable>()[0];
        var tool = (DragItemPrefab) Get(gui.OpenWindow<UIClearableObject>(rubble), "harvestItem");
        var points = new System.Collections.Generic.List<Vector3>();
        foreach (var piece in rubble.GetViewComponent<ClearableObject>().Items)
            for (int i = 0; i < 40; i++)
                points.Add(piece.transform.position + Vector3.right * (i % 2) * 0.01f);
        Drag(tool, points.ToArray());
        Console.WriteLine("rubble cleared: in town " + player.Entities.All.Contains(rubble) + ", items " + Items(player));

        var cow = ((EntityYard) player.Entities.GetEntity("pen")).Units[0];
        var milking = cow.GetData<ComponentJobQueueData>();
        player.Items.AddItem(13, 1, null, Mimenia.SDK.Plugins.StatisticTag.JOB);
        player.Items.RemoveItems(milking.Settings.RecipeList[0].Components, null, Mimenia.SDK.Plugins.StatisticTag.JOB);
        milking.AddJob(milking.Settings.RecipeList[0]);
        Engine.Advance(21f);
        milking.ClaimDropAll();
        Console.WriteLine("cow fed and milked: items " + Items(player));
    }

    static object Get(object _target, string _field)
    {
        for (var t = _target.GetType(); t != null; t = t.BaseType)
        {
            var field = t.GetField(_field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly);
            if (field != null)
                return field.GetValue(_target);
        }
        return null;
    }

    static string Items(Player _player)
    {
        return string.Join(", ", new List<Item>(_player.Items.All()).ConvertAll(i => i.ToString()));
    }
}
