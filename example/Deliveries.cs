/*
 * Builds the delivery stations' views and windows in two phases that share the static handles
 * below. Build runs before the player exists. It loads the quests, makes the camera, the
 * notifications and the "particles" pool, and builds the port, caravan, board and mermaid prefabs
 * under one inactive holder before assigning them to their entity entries. It finishes by wiring
 * the station windows under the GUIManager, which must already exist. BuildQuestGivers runs once
 * the town is deserialized: it finds the stations, spawns the mermaid and wires the quest desk.
 * FindStations runs again after a kept save loads.
 */
using Mimenia.SDK;
using Mimenia.SDK.Entities;
using Mimenia.SDK.GUI;
using Mimenia.SDK.Items;
using Mimenia.SDK.Plugins;
using Mimenia.SDK.Quests;
using UnityEngine;
using UnityEngine.UI;
using static Scene;

/// <summary>
/// Issue 5's part of the first scene: the camera, the reminders, the puff pool, the station windows,
/// the view prefabs of the port, the caravan and the order board, the quest desk, and the stations.
/// </summary>
public static class Deliveries
{
    /// <summary>
    /// Set by FindStations from the current town. These stay null until it runs, and they are
    /// refreshed each time it runs.
    /// </summary>
    public static EntityPort Port;
    public static EntityCamelcadeStation Caravan;
    public static EntityBoard Board;
    /// <summary>
    /// Created by BuildQuestGivers. After a kept save loads, Scene looks it up among the loaded
    /// entities instead.
    /// </summary>
    public static EntityCutsceneMermaid Mermaid;
    public static DeskController Desk;

    static GameObject Node(GameObject _parent, string _name)
    {
        // Passing false to SetParent keeps the new node's local pose at zero under the parent
        // rather than preserving a world position.
        var go = new GameObject(_name);
        go.transform.SetParent(_parent.transform, false);
        return go;
    }

    /// <summary>
    /// A path of scene nodes from the far end to the stop at _stop.
    /// </summary>
    static BezierPath Path(string _name, Vector3 _stop, Vector3 _away)
    {
        // The root is left at scene root, outside the inactive prefab holder, so its nodes stay
        // live and every copy of a prefab that takes this path points at the same four transforms.
        var root = new GameObject(_name);
        var path = new BezierPath { nodes = new Transform[4] };
        for (int i = 0; i < 4; i++)
        {
            path.nodes[i] = Node(root, "node" + i).transform;
            // For i = 0..3 the factor is 0, 1/3, 2/3 and 1, so node 0 sits at the far end and node
            // 3 at the stop. With the ship's stop (30,0,28) and away (0,0,30), z runs 58, 48, 38,
            // 28.
            path.nodes[i].position = Vector3.Lerp(_stop + _away, _stop, i / 3f);
        }
        return path;
    }

    static BoatBubble Bubble(GameObject _parent)
    {
        // Shared by the port's box and each caravan carriage: a count text, an icon and an
        // Animation, all on the bubble's own object.
        var bubble = Child<BoatBubble>(_parent, "Bubble");
        bubble.CountText = Child<Text>(bubble.gameObject, "Count");
        bubble.ItemImage = Child<SpriteRenderer>(bubble.gameObject, "Icon");
        bubble.MyAnimation = bubble.gameObject.AddComponent<Animation>();
        return bubble;
    }

    public static void Build()
    {
        var entities = EntityDatabase.instance;
        // The quest database is filled before the desk or the mermaid can take quests; a missing
        // Quests.json throws here.
        QuestDatabase.Instance.Load(Scene.Read("Quests.json"));
        new GameObject("GameCamera").AddComponent<GameCamera>();
        new GameObject("PushNotifications").AddComponent<PushNotifications>();
        var puff = new GameObject("Puff");
        puff.AddComponent<ParticleSystem>();
        // The puff object stays active in the scene and serves as the pool's source; the pool is
        // registered under the name "particles".
        PoolManager.Pools.Create("particles").CreatePrefabPool(new PrefabPool(puff.transform));

        // Prefabs wait under an inactive holder, as assets do: only their copies wake.
        var prefabs = new GameObject("Prefabs");
        prefabs.SetActive(false);
        // Each entry lookup uses a fixed key, so the entity database must already hold "port",
        // "caravan_station", "order_board" and "mermaid".
        entities["port"].prefab = PortPrefab(prefabs);
        entities["caravan_station"].prefab = CaravanPrefab(prefabs);
        entities["order_board"].prefab = BoardPrefab(prefabs);
        entities["mermaid"].prefab = MermaidPrefab(prefabs);
        var mermaidFilter = entities["mermaid"].GetSettings<ComponentFilterSettings>();
        // Adds entry 13 of the task database to the mermaid's filter list, and gives the filter a
        // fresh, empty skeleton asset under the key "skel".
        mermaidFilter.GetValue<FilterDatabaseLocalData>().entries.Add(TaskDatabase.instance[13]);
        mermaidFilter.GetValue<FilterValuesLocalData>().Objects.Add(new FilterValuesLocalData.ObjectValue
            { Key = "skel", Object = ScriptableObject.CreateInstance<SkeletonDataAsset>() });
        BuildWindows();
    }

    /// <summary>
    /// The loaded town's stations.
    /// </summary>
    public static void FindStations()
    {
        // Each GetEntity takes the town's entity of that type, so a town holding none leaves that
        // handle empty.
        var town = Player.Current.Entities;
        Port = town.GetEntity<EntityPort>();
        Caravan = town.GetEntity<EntityCamelcadeStation>();
        Board = town.GetEntity<EntityBoard>();
    }

    /// <summary>
    /// After the town has loaded: its stations, and the mermaid and the quest desk, which take
    /// quests at once.
    /// </summary>
    public static void BuildQuestGivers()
    {
        var player = Player.Current;
        FindStations();
        // The cast requires the "mermaid" entry to create an EntityCutsceneMermaid; any other type
        // throws InvalidCastException here.
        Mermaid = (EntityCutsceneMermaid) player.Entities.Create(EntityDatabase.instance["mermaid"], new Vector3(36, 0, 24));

        // The quest desk shows the quests of the player's task manager.
        var manager = player.gameObject.AddComponent<TaskManagerBasic>();
        // Generator gets the fixed number 12; what that number selects is left to
        // TaskManagerBasic.
        manager.Generator = 12;
        var desk = new GameObject("Desk");
        // The desk is wired while inactive, so DeskController's Awake is held back until it is
        // activated at the end with its type, sprites and icons set.
        desk.SetActive(false);
        Desk = desk.AddComponent<DeskController>();
        // Names the same type as the manager just added to the player.
        Desk.ManagerType = new TypeSerialized("TaskManagerBasic");
        Desk.IconActive = new Sprite();
        Desk.IconReady = new Sprite();
        Desk.IconComplete = new Sprite();
        Desk.Icons = new SpriteRenderer[3];
        // Three icon renderers, each on its own child of the desk.
        for (int i = 0; i < 3; i++)
            Desk.Icons[i] = Child<SpriteRenderer>(desk, "Icon" + i);
        desk.SetActive(true);
    }

    static GameObject PortPrefab(GameObject _prefabs)
    {
        var root = Node(_prefabs, "PortView");
        // The port view carries the desk controller itself; the box and the ship are children of
        // that view.
        var desk = root.AddComponent<DeskShipController>();
        desk.TimeText = Child<Text>(root, "Time");
        // The box is kept as the desk's box prefab, with a collider for taps, its bubble, a reward
        // sprite and an Animator.
        var box = Child<BoatBoxes>(root, "Box");
        box.gameObject.AddComponent<BoxCollider>();
        box.bubble = Bubble(box.gameObject);
        box.rewardImage = Child<SpriteRenderer>(box.gameObject, "Reward");
        box.MyAnimator = box.gameObject.AddComponent<Animator>();
        desk.BoxPrefab = box;
        // Three box spots 2 apart along x at z = 25, all lying in front of the ship's stop at
        // (30,0,28).
        desk.BoxPositions = new[] { new Vector3(28, 0, 25), new Vector3(30, 0, 25), new Vector3(32, 0, 25) };

        var ship = Child<FlyingShip>(root, "Ship");
        ship.gameObject.AddComponent<BoxCollider>();
        ship.path = Path("ShipPath", new Vector3(30, 0, 28), new Vector3(0, 0, 30));
        // pathFirst is given the very same path object as path, not a second copy.
        Prefabs.Set(ship, "pathFirst", ship.path);
        Prefabs.Set(ship, "Effect", Child<ParticleSystem>(ship.gameObject, "Wake"));
        return root;
    }

    static GameObject CaravanPrefab(GameObject _prefabs)
    {
        var root = Node(_prefabs, "CaravanView");
        root.AddComponent<Animator>();
        var camels = Child<Camelcade>(root, "Camelcade");
        // The stop plus away gives (-8,0,32), so the caravan's nodes run along x at -8, 2, 12 and
        // 22 with z fixed at 32.
        camels.path = Path("CaravanPath", new Vector3(22, 0, 32), new Vector3(-30, 0, 0));
        camels.Carriages = new Carriage[3];
        // Each of the three carriages gets its own collider, Animator, "Ready" node and bubble,
        // and sits in the matching slot of Carriages.
        for (int i = 0; i < 3; i++)
        {
            var carriage = Child<Carriage>(camels.gameObject, "Carriage" + i);
            carriage.gameObject.AddComponent<BoxCollider>();
            Prefabs.Set(carriage, "animator", carriage.gameObject.AddComponent<Animator>());
            Prefabs.Set(carriage, "readyEffect", Node(carriage.gameObject, "Ready"));
            Prefabs.Set(carriage, "bubble", Bubble(carriage.gameObject));
            camels.Carriages[i] = carriage;
        }
        return root;
    }

    static GameObject BoardPrefab(GameObject _prefabs)
    {
        var root = Node(_prefabs, "BoardView");
        var griffon = Child<Grifon>(root, "Griffon");
        // The far end is (26,12,1), so the griffon comes down from height 12 to 2 while z runs 1,
        // 7.67, 14.33, 21.
        griffon.path = Path("GriffonPath", new Vector3(26, 2, 21), new Vector3(0, 10, -20));
        Child<Billboard>(griffon.gameObject, "Billboard");
        Prefabs.Set(griffon, "animator", griffon.gameObject.AddComponent<Animator>());
        Prefabs.Set(griffon, "wingAnimators", new[] { Child<Animator>(griffon.gameObject, "Wings") });
        Prefabs.Set(griffon, "bag", Node(griffon.gameObject, "Bag"));
        // The shadow hangs under the view root rather than under the griffon, so it does not
        // follow the griffon's own transform.
        Prefabs.Set(griffon, "shadows", new[] { Child<SpriteRenderer>(root, "Shadow") });
        Prefabs.Set(griffon, "readyEffect", Node(griffon.gameObject, "Ready"));
        // Cargo is made directly under the prefab holder, outside BoardView, so it stands as a
        // separate inactive prefab that the griffon refers to.
        var cargo = Child<LoadedItem>(_prefabs, "Cargo");
        Prefabs.Set(cargo, "image", cargo.gameObject.AddComponent<SpriteRenderer>());
        Prefabs.Set(griffon, "loadedItemPrefab", cargo);
        return root;
    }

    static GameObject MermaidPrefab(GameObject _prefabs)
    {
        var root = Node(_prefabs, "MermaidView");
        // The appearance's animator and the skeleton handle both sit on the root with the collider
        // and the clicker, so the root itself is what gets clicked.
        Prefabs.Set(root.AddComponent<UnitAppearance>(), "animator", root.AddComponent<Animator>());
        root.AddComponent<SkeletonHandle>().Skeleton = root.AddComponent<SkeletonAnimation>();
        root.AddComponent<BoxCollider>();
        root.AddComponent<ClickerObject>();
        Node(root, "Tail").AddComponent<Billboard>();
        return root;
    }

    static void BuildWindows()
    {
        var gui = GUIManager.Instance.gameObject;
        // Made inactive; each of its five text members is wired to a child Text that carries the
        // member's own name.
        var speedUp = Child<UISpeedUpStation>(gui, "UISpeedUpStation", false);
        foreach (var text in new[] { "titleText", "descriptionText", "timeText", "speedUpPriceText", "speedUpButtonText" })
            Prefabs.Set(speedUp, text, Child<Text>(speedUp.gameObject, text));
        Prefabs.Set(speedUp, "closeButton", Child<Button>(speedUp.gameObject, "Close"));
        Prefabs.Set(speedUp, "couseNowButton", Child<Button>(speedUp.gameObject, "Now"));
        Prefabs.Set(speedUp, "slider", Child<MainSlider>(speedUp.gameObject, "Slider"));
        Prefabs.Set(speedUp, "rewardItems", ItemList(speedUp.gameObject, "Rewards"));

        // Once the board window is made, the callback sets its order list's template: a row whose
        // goods and rewards lists get row templates too. The row is deactivated so that only its
        // copies are seen.
        Prefabs.Make<UIBoardInterface>(gui.transform, _w =>
        {
            var list = (GUIList) Prefabs.Get(_w, "ordersList");
            var row = Prefabs.Part<BoardOrderItem>(list, "Order");
            ((GUIList) Prefabs.Get(row, "goodsList")).template = SceneExtend.Row<DeliveryItemPrefab>();
            ((GUIList) Prefabs.Get(row, "rewardsList")).template = SceneExtend.Row<ItemPrefab>();
            row.gameObject.SetActive(false);
            list.template = row;
        });

        var feed = Child<UIFeedMermaid>(gui, "UIFeedMermaid", false);
        // The drag item is kept inactive as the feed window's item, with its transform stored
        // under myTransform.
        var item = Child<DragItemPrefab>(feed.gameObject, "Item", false);
        item.image = Child<Image>(item.gameObject, "Icon");
        item.countText = Child<Text>(item.gameObject, "Count");
        Prefabs.Set(item, "bg", Child<Image>(item.gameObject, "Bg"));
        Prefabs.Set(item, "myTransform", item.transform);
        Prefabs.Set(feed, "item", item);
        Prefabs.Set(feed, "waitButton", Child<Button>(feed.gameObject, "Wait"));
        // mobParent is the "Mob" node nested under a "Stage" node in the feed window.
        feed.mobParent = Node(Node(feed.gameObject, "Stage"), "Mob");
    }
}
