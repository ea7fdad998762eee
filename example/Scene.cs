/*
 * Builds the whole first scene in code and serves as the helper class the other scene files import
 * statically through Child, ItemList and Read. Build sets the order everything depends on. It
 * loads language, the DataManager and its databases, then the shared view prefabs, the windows and
 * the areas. Then come the deliveries, the player, the HUD and the market, and only after those is
 * Town.json deserialized. The farm, the scene extension, the loader and the quest givers follow
 * the town. A save kept by an earlier run is then loaded over the town, and the station handles
 * are looked up again.
 */
using System;
using System.IO;
using Mimenia.SDK;
using Mimenia.SDK.GUI;
using Mimenia.SDK.Items;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The first scene, built in code as Unity would load it: DataManager with its databases, the
/// player, the windows, the areas and the town's entities with their view prefabs.
/// </summary>
public static class Scene
{
    public static string DataPath
    {
        // Data sits in a folder named "Data" beside the application's base directory.
        get { return Path.Combine(AppContext.BaseDirectory, "Data"); }
    }

    public static string Read(string _file)
    {
        // Reads a whole data file; File.ReadAllText throws if the file is missing.
        return File.ReadAllText(Path.Combine(DataPath, _file));
    }

    public static T Child<T>(GameObject _parent, string _name, bool _active = true) where T : Component
    {
        var go = new GameObject(_name);
        go.transform.SetParent(_parent.transform, false);
        // Activity is set before AddComponent: with _active false, the component's Awake is held
        // back until the object is activated, which gives callers time to wire its fields first.
        go.SetActive(_active);
        return go.AddComponent<T>();
    }

    public static GUIList ItemList(GameObject _parent, string _name)
    {
        var list = Child<GUIList>(_parent, _name);
        // The row template stays inactive, with its image on the row itself and a separate Count
        // child for its text.
        var row = Child<ItemPrefab>(list.gameObject, "Item", false);
        row.image = row.gameObject.AddComponent<Image>();
        row.countText = Child<Text>(row.gameObject, "Count");
        list.template = row;
        return list;
    }

    /// <summary>
    /// Builds the scene and loads the game data and the starting town.
    /// </summary>
    public static void Build()
    {
        Language.Load(Read("Language.json"));

        var dataObject = new GameObject("DataManager");
        // The DataManager is kept inactive while its private database fields are set, so its Awake
        // runs only at activation, with all six set.
        dataObject.SetActive(false);
        var dataManager = dataObject.AddComponent<DataManager>();
        var items = ScriptableObject.CreateInstance<ItemDatabase>();
        var entities = ScriptableObject.CreateInstance<EntityDatabase>();
        var tasks = ScriptableObject.CreateInstance<TaskDatabase>();
        Prefabs.Set(dataManager, "_units", ScriptableObject.CreateInstance<UnitDatabase>());
        Prefabs.Set(dataManager, "_items", items);
        Prefabs.Set(dataManager, "_entities", entities);
        Prefabs.Set(dataManager, "_tasks", tasks);
        Prefabs.Set(dataManager, "_quests", ScriptableObject.CreateInstance<QuestDatabase>());
        Prefabs.Set(dataManager, "_levelData", PlayerExperience.Load(Read("Levels.json")));
        dataObject.SetActive(true);
        // The items, entities and tasks databases are filled only after activation, from their own
        // JSON files.
        items.Load(Read("Items.json"));
        entities.Load(Read("Entities.json"));
        tasks.Load(Read("Tasks.json"));

        // View prefabs: houses for the producers, a pile for the collectable.
        var house = new GameObject("HouseView");
        // One house prefab with a single image child serves all four producers assigned below.
        house.AddComponent<HouseView>();
        Prefabs.Set(house.GetComponent<HouseView>(), "TargetImage", Child<SpriteRenderer>(house, "Image"));
        var pile = new GameObject("GarbageView");
        pile.AddComponent<EntityGarbageView>();
        foreach (var name in new[] { "field", "mill", "bakery", "town_hall" })
            entities[name].prefab = house;
        entities["old_chest"].prefab = pile;

        BuildWindows();
        new GameObject("SoaringText").AddComponent<SoaringText>();
        var areas = new GameObject("Areas");
        areas.AddComponent<AreaManager>();
        var home = Child<Area>(areas, "Home");
        home.Level = 1;
        home.Bounds = new Rect(0, 0, 20, 20);
        // Home is unlocked straight away, with level 1 and bounds from (0,0) to (20,20).
        home.Unlock();
        Prefabs.Fill(home);
        var hill = Child<Area>(areas, "Hill");
        hill.Index = 1;
        hill.Level = 5;
        // Hill is left locked: index 1, level 5, the next 20 units along x, and it is handed to
        // SceneExtend.
        hill.Bounds = new Rect(20, 0, 20, 20);

        Deliveries.Build();

        new GameObject("Player").AddComponent<Player>();
        Hud.Build();
        MarketScene.Build();
        // The town can be deserialized only after Hud and MarketScene have built the windows and
        // components that take parts of it.
        Player.Current.Deserialize(JsonObject.FromJson(Read("Town.json")));
        FarmScene.Build();
        SceneExtend.Build(GUIManager.Instance, hill);
        MarketScene.BuildLoader();
        Deliveries.BuildQuestGivers();

        // A save kept by the last run is loaded over the starting town, with the stations' handles, once a
        // first frame has started the behaviours that subscribe to the save in Start.
        var kept = PlayerPrefs.GetString(Player.SaveKey);
        // PlayerPrefs.GetString gives an empty string when the key is absent, and that is taken to
        // mean no save was kept.
        Console.WriteLine("Starting from " + (kept == "" ? "Town.json" : "the kept save"));
        if (kept == "")
            return;
        // A single engine step runs Start on the new behaviours, so they subscribe before the kept
        // save is deserialized.
        Engine.Step();
        Player.Current.Deserialize(JsonObject.FromJson(kept));
        Deliveries.FindStations();
        // The mermaid is looked up among the loaded entities rather than created a second time.
        Deliveries.Mermaid = Player.Current.Entities.GetEntity<EntityCutsceneMermaid>();
    }

    static void BuildWindows()
    {
        // The GUIManager is created here, first, because the later builders all look up
        // GUIManager.Instance.
        var gui = new GameObject("GUI").AddComponent<GUIManager>();

        var dialog = Child<UIDialog>(gui.gameObject, "UIDialog", false);
        dialog.TitleText = Child<Text>(dialog.gameObject, "Title");
        dialog.DialogText = Child<Text>(dialog.gameObject, "Text");
        // Three blank sprites for the dialog's buttons.
        dialog.ButtonSprites = new[] { new Sprite(), new Sprite(), new Sprite() };
        Prefabs.Set(dialog, "closeButton", Child<Button>(dialog.gameObject, "Close"));
        dialog.Buttons = Child<GroupLayoutPool>(dialog.gameObject, "Buttons");
        // The button template stays inactive; the pool's template is the button's GameObject, not
        // the component.
        var button = Child<UIDialogButton>(dialog.Buttons.gameObject, "Button", false);
        button.Button = button.gameObject.AddComponent<Button>();
        button.Image = button.gameObject.AddComponent<Image>();
        button.Text = Child<Text>(button.gameObject, "Label");
        dialog.Buttons.template = button.gameObject;
        Prefabs.Set(dialog, "itemsList", ItemList(dialog.gameObject, "Items"));

        var need = Child<UINeedResourcesInterface>(gui.gameObject, "UINeedResources", false);
        Prefabs.Set(need, "itemsList", ItemList(need.gameObject, "Items"));
        Prefabs.Set(need, "priceText", Child<Text>(need.gameObject, "Price"));
        Prefabs.Set(need, "acceptButton", Child<Button>(need.gameObject, "Accept"));
        Prefabs.Set(need, "closeButton", Child<Button>(need.gameObject, "Close"));
        Child<UIBank>(gui.gameObject, "UIBank", false);
    }
}
