/*
 * Builds the farm side of the start: repair buildings, debris, bushes, the builder tent, pens and
 * cows, their windows, and the starting entities. It has to run after the town is deserialized,
 * because it places entities in Player.Current and reaches the field and mill views that already
 * exist. Unlike the delivery prefabs, these prefabs are active objects parked far off the map at
 * (-1000,0,-1000). Recipe items and the task panel are wired while inactive so their Awake sees
 * their parts. Feed builds the three feed windows in one shape, and only the sow-or-harvest window
 * gets the shared task panel.
 */
using System;
using Mimenia.SDK;
using Mimenia.SDK.Entities;
using Mimenia.SDK.GUI;
using UnityEngine;
using UnityEngine.UI;
using static Scene;

/// <summary>
/// The start's repairs, production, farm and debris: their view prefabs, windows and entities.
/// </summary>
public static class FarmScene
{
    /// <summary>
    /// Prefabs stand far off the map so no drag meets them.
    /// </summary>
    static GameObject Prefab(string _name)
    {
        // Left at scene root and active; only the distance keeps it out of play.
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
        Prefabs.Set(building.AddComponent<EntityModeSwitcher>(), "modes", modes);
        // The cottage and the shed share one prefab object, so any change to it reaches both.
        entities["cottage"].prefab = building;
        entities["shed"].prefab = building;
        entities["sea_rubbish"].prefab = Prefab("RubbishView");
        var bush = Prefab("BushView");
        bush.AddComponent<BoxCollider>();
        entities["berry_bush"].prefab = bush;
        entities["rubble"].prefab = Rubble();

        var tent = Prefab("TentView");
        var tentGenerator = tent.AddComponent<TentGenerator>();
        Prefabs.Set(tentGenerator, "tentNode", Child<Transform>(tent, "Tent"));
        Prefabs.Set(tentGenerator, "ribbon", Child<SpriteRenderer>(tent, "Ribbon", false).gameObject);
        entities["builder"].prefab = tent;
        // The builder entry is also kept in EntityBuilder's static DatabaseEntry.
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
        // Both bushes go in the row at z = 8, at x 2 and 4.
        town.Create(entities["rubble"], new Vector3(8, 0, 18));
        // Drags find the producers by their boxes, on the views shown and those still to come.
        foreach (var name in new[] { "field", "mill" })
        {
            // Scene gave field, mill, bakery and town_hall the same house prefab. The field pass
            // adds the box to it, and the mill pass finds that box and skips, so the shared house
            // never gets two; bakery and town_hall views made later get the box as well.
            if (entities[name].prefab.GetComponent<BoxCollider>() == null)
                entities[name].prefab.AddComponent<BoxCollider>();
            // GetEntity by name expects a field and a mill in the loaded town.
            town.GetEntity(name).ViewGameObject.AddComponent<BoxCollider>();
        }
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
            // The three spots sit at (-1,0,-1), (0,0,1) and (1,0,-1) around the path node, which
            // makes the triangle.
            spots[i].transform.localPosition = new Vector3(i - 1, 0, i == 1 ? 1 : -1);
        }
        var walk = (System.Collections.IList) Prefabs.Get(path.Path, "WalkPath");
        // Transition is a non-public type nested in UnitPath. If it cannot be found, GetNestedType
        // returns null and CreateInstance throws.
        var transition = typeof(UnitPath).GetNestedType("Transition", System.Reflection.BindingFlags.NonPublic);
        for (int i = 0; i < spots.Length; i++)
        {
            var t = Activator.CreateInstance(transition);
            Prefabs.Set(t, "Start", spots[i]);
            // The modulo closes the loop: the pen walks 0→1, 1→2, then 2→0.
            Prefabs.Set(t, "End", spots[(i + 1) % spots.Length]);
            walk.Add(t);
        }
        _entities["pen"].prefab = pen;

        var cow = Prefab("CowView");
        cow.AddComponent<Animator>();
        cow.AddComponent<BoxCollider>();
        var look = Child<UnitAppearance>(cow, "Look");
        // The look scales its own transform, which sits under the cow root's animator and
        // collider.
        look.ScalingNode = look.transform;
        Prefabs.Set(look, "animator", look.gameObject.AddComponent<Animator>());
        _entities["cow"].prefab = cow;
    }

    /// <summary>
    /// A heap of three pieces, each with its box and animator, wired while inactive.
    /// </summary>
    static GameObject Rubble()
    {
        var heap = Prefab("RubbleView");
        // The heap stays inactive while its pieces are built, so ClearableObject's Awake runs only
        // at activation, once Items is already set.
        heap.SetActive(false);
        var pieces = new ClearableObjectItem[3];
        for (int i = 0; i < pieces.Length; i++)
        {
            var piece = new GameObject("Piece" + i);
            piece.transform.SetParent(heap.transform, false);
            // The pieces sit side by side at local x -1, 0 and 1.
            piece.transform.localPosition = new Vector3(i - 1, 0, 0);
            pieces[i] = piece.AddComponent<ClearableObjectItem>();
            pieces[i].Collider = piece.AddComponent<BoxCollider>();
            Prefabs.Set(pieces[i], "anims", piece.AddComponent<Animator>());
        }
        heap.AddComponent<ClearableObject>().Items = pieces;
        heap.SetActive(true);
        return heap;
    }

    static void BuildWindows(GameObject _gui)
    {
        // Made inactive, with title, text, item list and two buttons wired before it is first
        // shown.
        var need = Child<UIDefaultNeedItem>(_gui, "UIDefaultNeedItem", false);
        Prefabs.Set(need, "titleText", Child<Text>(need.gameObject, "Title"));
        Prefabs.Set(need, "descriptionText", Child<Text>(need.gameObject, "Text"));
        Prefabs.Set(need, "itemsList", ItemList(need.gameObject, "Items"));
        Prefabs.Set(need, "okButton", Child<Button>(need.gameObject, "Ok"));
        Prefabs.Set(need, "cancelButton", Child<Button>(need.gameObject, "Cancel"));

        var progress = Child<UIProgressInterface>(_gui, "UIProgressInterface", false);
        Prefabs.Set(progress, "titleText", Child<Text>(progress.gameObject, "Title"));
        Prefabs.Set(progress, "timerText", Child<Text>(progress.gameObject, "Timer"));
        Prefabs.Set(progress, "icon", Child<Image>(progress.gameObject, "Icon"));
        // Only three members are set by name; Prefabs.Fill is left to handle the progress window's
        // remaining parts.
        Prefabs.Fill(progress);

        var taskPanel = BuildTaskPanel(_gui);
        // Only the sow-or-harvest window shares the task panel; the plants and clearable windows
        // get null for it.
        Feed<SowOrHarwestInterface>(_gui, taskPanel);
        Feed<UIPlantsInterface>(_gui, null);
        Feed<UIClearableObject>(_gui, null);

        var hint = Child<UIReceipeHint>(_gui, "UIReceipeHint", false);
        Prefabs.Set(hint, "nameText", Child<Text>(hint.gameObject, "Name"));
        Prefabs.Set(hint, "timeText", Child<Text>(hint.gameObject, "Time"));
        Prefabs.Set(hint, "componentsList", ItemList(hint.gameObject, "Components"));

        // A camera is created only when Camera.main finds none.
        if (Camera.main == null)
            new GameObject("Main Camera").AddComponent<Camera>();
        // The drag icons move over the HUD's canvas.
        if (UIMainInterface.MainInterface == null)
        {
            var canvas = new GameObject("Canvas");
            canvas.AddComponent<RectTransform>();
            canvas.AddComponent<Canvas>();
            var hud = new GameObject("MainInterface");
            // The HUD object is parented while inactive, so UIMainInterface's Awake waits; the
            // static MainInterface is set regardless.
            hud.SetActive(false);
            hud.transform.SetParent(canvas.transform, false);
            UIMainInterface.MainInterface = hud.AddComponent<UIMainInterface>();
        }

        // The repair boat window is inactive, with its needs list built as an item list.
        var boat = Child<UIRepairBoatInterface>(_gui, "UIRepairBoatInterface", false);
        Prefabs.Set(boat, "closeButton", Child<Button>(boat.gameObject, "Close"));
        Prefabs.Set(boat, "upgradeButton", Child<Button>(boat.gameObject, "Upgrade"));
        Prefabs.Set(boat, "needsPrefab", ItemList(boat.gameObject, "Needs"));
        Prefabs.Set(boat, "questionText", Child<Text>(boat.gameObject, "Question"));
        Prefabs.Set(boat, "titleText", Child<Text>(boat.gameObject, "Title"));
    }

    /// <summary>
    /// A recipe icon, wired while inactive so its Awake finds its parts.
    /// </summary>
    static ReceipeItem RecipeItem(GameObject _parent, string _name)
    {
        // Stays inactive, so the copy kept as a list template never shows; Feed activates the
        // harvest item itself.
        var item = Child<ReceipeItem>(_parent, _name, false);
        var go = item.gameObject;
        item.image = Child<Image>(go, "Icon");
        item.countText = Child<Text>(go, "Count");
        Prefabs.Set(item, "bg", Child<Image>(go, "Bg"));
        Prefabs.Set(item, "myTransform", item.transform);
        Prefabs.Set(item, "needLevelText", Child<Text>(go, "NeedLevel"));
        Prefabs.Set(item, "lockImage", Child<Image>(go, "Lock"));
        // Decor is created at scene root, then read back and moved under the item so it travels
        // with it.
        Prefabs.Set(item, "decor", new GameObject("Decor"));
        ((GameObject) Prefabs.Get(item, "decor")).transform.SetParent(go.transform, false);
        Prefabs.Set(item, "sowItemAnim", go.AddComponent<Animator>());
        return item;
    }

    static T Feed<T>(GameObject _gui, TaskPanel _taskPanel) where T : UIFeedBase
    {
        // Each window is a child named after its own type, made inactive like the other windows.
        var feed = Child<T>(_gui, typeof(T).Name, false);
        var panel = new GameObject("Panel");
        panel.transform.SetParent(feed.transform, false);
        Prefabs.Set(feed, "panel", panel);
        var list = Child<GUIList>(panel, "Receipes");
        list.template = RecipeItem(list.gameObject, "Receipe");
        Prefabs.Set(feed, "RecieptItems", list);
        var harvest = RecipeItem(panel, "Harvest");
        // The harvest item is a single visible icon, unlike the recipe template beside it.
        harvest.gameObject.SetActive(true);
        Prefabs.Set(feed, "harvestItem", harvest);
        Prefabs.Set(feed, "taskPanel", _taskPanel);
        return feed;
    }

    static TaskPanel BuildTaskPanel(GameObject _parent)
    {
        // Made inactive, so its Awake finds every member set; the slot template stays inactive
        // under the slots list.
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
        Prefabs.Set(cell, "icon", Child<Image>(cell.gameObject, "Icon"));
        Prefabs.Set(cell, "buyButton", Child<Button>(cell.gameObject, "Buy"));
        Prefabs.Set(cell, "priceText", Child<Text>(cell.gameObject, "Price"));
        panel.SlotItemsList.template = cell;
        return panel;
    }
}
