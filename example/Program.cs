using System;
using System.Collections.Generic;
using System.Linq;
using Mimenia.SDK;
using Mimenia.SDK.Entities;
using Mimenia.SDK.Fences;
using Mimenia.SDK.GUI;
using Mimenia.SDK.Items;
using Mimenia.SDK.Plugins;
using Mimenia.SDK.Tools;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The host's part: builds the first scene in code, drives the engine stand-in and prints what ran.
/// </summary>
public static class Program
{
    public static void Main()
    {
        Scene.Build();
        var hud = new GameObject("HUD");
        var slider = hud.AddComponent<ExpSlider>();
        slider.fillImage = hud.AddComponent<Image>();
        var checkBox = hud.AddComponent<CheckBoxButton>();
        typeof(CheckBoxButton).GetField("checkImage", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
            .SetValue(checkBox, new GameObject("check").AddComponent<Image>());

        Engine.Advance(1f);
        slider.value = 0.75f;
        checkBox.OnPointerClick(new PointerEventData());

        Console.WriteLine("time: " + Time.time.ToString("0.00") + " s");
        Console.WriteLine("experience bar: " + slider.value);
        Console.WriteLine("checkbox after a tap: " + checkBox.Active);
        PrintTown("loaded");

        // A day in town: the field grows wheat and a tap brings it in; the town hall is not open yet.
        var player = Player.Current;
        var field = player.Entities.GetEntity("field");
        field.GetData<ComponentJobQueueData>().AddJob(field.EntityData.GetSettings<ComponentJobQueueSettings>().RecipeList[0]);
        Engine.Advance(21f);
        Map.Tap(field.ViewGameObject);
        Map.Tap(player.Entities.GetEntity("town_hall").ViewGameObject);
        Console.WriteLine("message: " + SoaringText.instance.Message);
        var order = player.Tasks.AddQuest(TaskDatabase.instance[1]);
        Console.WriteLine("order: " + string.Join(", ", order.tasks.ConvertAll(t => t.Item.ToString()))
            + " for " + string.Join(", ", order.rewards.ConvertAll(r => r.Item.ToString())));
        PrintTown("after a day");
        Extend();
        Deliveries.BuildQuestGivers();
        DeliveriesDay(player);
        Hud.Run();
        FarmScene.Run();
        FarmScene.RunFarm();
        MarketScene.Run();
    }

    /// <summary>
    /// Need-item lists, the hill bought, the warehouse upgraded, item rows and a fence.
    /// </summary>
    static void Extend()
    {
        var player = Player.Current;
        var gui = GUIManager.Instance;
        UINeedItem.Show(new List<Item> { new Item(4, 2), new Item(5, 3) }, "", StatisticTag.QUEST, null);
        var need = gui.GetWindow<UINeedItem>();
        Console.WriteLine("need items: " + Rows(need) + ", open " + need.IsOpened);
        ((Button) Field(need, "okButton")).onClick.Invoke();
        Console.WriteLine("after OK open " + need.IsOpened);
        gui.GetWindow<UINeedBuyItem>().SetItems(new List<Item> { new Item(4, 4), new Item(5, 1) }, StatisticTag.QUEST, null);
        Console.WriteLine("need to buy: " + Rows(gui.GetWindow<UINeedBuyItem>()) + ", OK active "
            + ((Button) Field(gui.GetWindow<UINeedBuyItem>(), "okButton")).GetComponent<SpriteToggle>().Active);
        gui.GetWindow<UINeedBuyItem>().Close();

        // The cover over the hill.
        player.Entities.Create(EntityDatabase.instance["zone_cover"], new Vector3(30, 0, 10));
        var hill = AreaManager.FindArea(new Vector3(30, 0, 10));
        UIExtendAreaInterface.Show(hill);
        Console.WriteLine("hill at level " + player.level + ": " + SoaringText.instance.Message);
        player.level = 5;
        var offer = gui.GetWindow<UINeedResourcesInterface>();
        hill.ItemPrice[1].Count = 10;
        UIExtendAreaInterface.Show(hill);
        var area = gui.GetWindow<UIExtendAreaInterface>();
        ((Button) Field(area, "okButton")).onClick.Invoke();
        Console.WriteLine("hill for 10 wheat: offered " + offer.Shortage[0] + " for " + offer.GemPrice + " gems");
        offer.Close();
        Console.WriteLine("offer declined: unlocked " + hill.Unlocked);
        area.Close();
        hill.ItemPrice[1].Count = 4;
        UIExtendAreaInterface.Show(hill);
        Console.WriteLine("hill at level 5: " + ((Text) Field(area, "titleText")).text + ", " + Rows(area));
        ((Button) Field(area, "okButton")).onClick.Invoke();
        Console.WriteLine("hill bought: unlocked " + hill.Unlocked + ", gate mode " + Find<EntityModeSwitcherArea>().Switcher.Mode
            + ", zone cover left " + (player.Entities.GetEntity("zone_cover") != null) + ", window open " + area.IsOpened);

        player.Items.AddItem(7, 2, null, StatisticTag.GAME);
        UIExtendStorageInterface.Show(new Item(4, 50));
        var storage = gui.GetWindow<UIExtendStorageInterface>();
        Console.WriteLine("warehouse: " + ((Text) Field(storage, "storeName")).text + ", " + ((Text) Field(storage, "text")).text
            + ", price " + Rows(storage) + ", tick " + ((SpriteToggle) Field(storage, "extendButtonTick")).Active);
        ((Button) Field(storage, "extendButton")).onClick.Invoke();
        Engine.Advance(2f);
        Console.WriteLine("warehouse upgraded: size " + player.Items.StorageSize + ", shown " + ((Text) Field(gui.GetWindow<UINewStorage>(), "sizeText")).text
            + ", items: " + string.Join(", ", new List<Item>(player.Items.All()).ConvertAll(i => i.ToString())));
        gui.GetWindow<UINewStorage>().Close();
        UIExtendStorageInterface.Show(new Storage(player.Items));
        ((Button) Field(storage, "extendButton")).onClick.Invoke();
        Console.WriteLine("next upgrade, price not held: offered " + string.Join(", ", offer.Shortage.ConvertAll(i => i.ToString())) + " for " + offer.GemPrice + " gems");
        player.Items.AddItem(2, offer.GemPrice, null, StatisticTag.GAME);
        offer.Accept();
        Console.WriteLine("bought and upgraded: size " + player.Items.StorageSize + ", gems " + player.Items.ItemCount(2));

        var newItem = SceneExtend.Row<NewItemsPrefab>();
        newItem.Init(3, 2);
        var delivery = SceneExtend.Row<DeliveryItemPrefab>();
        delivery.Init(new Item(4, 2));
        var description = SceneExtend.Row<ShopItemDescriptionPrefab>();
        description.Init(5, false);
        var day = SceneExtend.Row<DayItemPrefab>();
        day.Init(new Item(1, 50), 2, 1);
        Console.WriteLine("rows: new " + newItem.countText.text + ", delivery tick " + delivery.Mark.activeSelf
            + ", people " + description.countText.text + ", " + ((Text) Field(day, "dayText")).text + " " + day.countText.text);

        var fence = new HouseFence { HouseId = 7 };
        SceneExtend.Fence(fence, new Vector3(7, 0, 15));
        SceneExtend.Fence(fence, new Vector3(8, 0, 15));
        var piece = MapSimple.Instance.ObjectAt(new Vector3(8, 0, 15));
        Map.Tap(piece.gameObject);
        Console.WriteLine("fence tapped: " + piece.gameObject.GetComponentInChildren<SpriteRenderer>().sprite.name);
        UnityEngine.Object.Destroy(piece.gameObject);
        Engine.Step();
        Console.WriteLine("fence destroyed, on the map: " + (MapSimple.Instance.ObjectAt(new Vector3(8, 0, 15)) != null));
    }

    static T Find<T>()
    {
        foreach (var go in Engine.GameObjects)
            if (go.GetComponent<T>() != null)
                return go.GetComponent<T>();
        return default(T);
    }

    static object Field(object _target, string _name)
    {
        for (var t = _target.GetType(); t != null; t = t.BaseType)
        {
            var f = t.GetField(_name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
            if (f != null)
                return f.GetValue(_target);
        }
        return null;
    }

    static string Rows(Component _window)
    {
        var rows = new List<string>();
        foreach (var row in _window.GetComponentsInChildren<ClickableItemPrefab>())
            rows.Add(ItemDatabase.instance[row.myId].name + " " + row.countText.text);
        foreach (var row in _window.GetComponentsInChildren<BuyItemPrefab>())
            rows.Add(Field(row, "item") + " " + ((Text) Field(row, "countText")).text);
        return string.Join(", ", rows);
    }

    /// <summary>
    /// The port, the caravan, the order board, the mermaid, the quest desk and the reminders.
    /// </summary>
    static void DeliveriesDay(Player _player)
    {
        var port = Deliveries.Port;
        var caravan = Deliveries.Caravan;
        var board = Deliveries.Board;
        _player.Items.AddItem(1, 200, null, StatisticTag.GAME);
        Map.Tap(port.ViewGameObject);
        Console.WriteLine("port before its story quest: " + SoaringText.instance.Message);
        _player.Quests.QuestsStory.Begin(QuestDatabase.Instance[3]);
        Map.Tap(port.ViewGameObject);
        Map.Tap(caravan.ViewGameObject);
        Engine.Advance(31f);
        Map.Tap(caravan.ViewGameObject);
        Console.WriteLine("repaired: port " + port.IsRepaired + ", caravan " + caravan.IsRepaired + "; board orders " + board.Tasks.Length);
        Engine.Advance(60f);
        Map.Tap(port.ViewGameObject);
        Map.Tap(caravan.ViewGameObject);
        Console.WriteLine("first voyages collected: " + Items(_player));
        Engine.Advance(2.1f);
        _player.Items.AddItem(30, 20, null, StatisticTag.GAME);
        _player.Items.AddItem(31, 20, null, StatisticTag.GAME);
        foreach (var box in port.ViewGameObject.GetComponentsInChildren<BoatBoxes>(true))
            Map.Tap(box.gameObject);
        foreach (var carriage in caravan.Camelcade.Carriages)
            Map.Tap(carriage.gameObject);
        Console.WriteLine("crates and carriages paid: ship back in " + port.SecondsTillArrival + " s, caravan in " + caravan.SecondsTillArrival + " s");
        Application.platform = RuntimePlatform.Android;
        Engine.Pause(true);
        Console.WriteLine("paused, reminders: " + string.Join(", ", LocalNotification.Scheduled.FindAll(n => n.Id < 4).ConvertAll(n => n.Message + " in " + n.DelaySeconds + " s")));
        Engine.Pause(false);
        Map.Tap(port.ViewGameObject);
        var speedUp = GUIManager.Instance.GetWindow<UISpeedUpStation>();
        ((Button) typeof(UISpeedUpStation).GetField("couseNowButton", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(speedUp)).onClick.Invoke();
        Engine.Advance(121f);
        Map.Tap(port.ViewGameObject);
        Map.Tap(caravan.ViewGameObject);
        Console.WriteLine("ship sped up with gems, caravan waited; rewards taken: " + Items(_player));
        var order = board.Tasks[0];
        board.TryCompleteQuest(order);
        board.TryRejectQuest(board.Tasks[1]);
        Console.WriteLine("board: completed " + order.tasks.ConvertAll(t => t.Item.ToString()).Aggregate((a, b) => a + " and " + b)
            + ", rejected one (slot waits " + (board.Tasks[1].time - Clocks.time) + " s), griffon away: " + !board.IsAvailable);
        var quest = Deliveries.Mermaid.Quest;
        var feed = GUIManager.Instance.OpenWindow<UIFeedMermaid>(Deliveries.Mermaid);
        var item = (DragItemPrefab) Field(feed, "item");
        var pointer = new PointerEventData { pressPosition = new Vector2(0, 0), position = new Vector2(300, 300) };
        item.OnPointerDown(pointer);
        item.OnBeginDrag(pointer);
        Input.mousePosition = pointer.position;
        item.OnEndDrag(pointer);
        Console.WriteLine("mermaid: " + quest.tasks[0].Item + " dragged to her, window open " + feed.IsOpened + ", next asks " + Deliveries.Mermaid.Quest.tasks[0].Item);
        Console.WriteLine("desk icons: " + string.Join(", ", Array.ConvertAll(Deliveries.Desk.Icons, i => i.sprite == Deliveries.Desk.IconReady ? "ready" : i.sprite == null ? "none" : "active")));
        PrintTown("deliveries");
    }

    static string Items(Player _player)
    {
        return string.Join(", ", new List<Item>(_player.Items.All()).ConvertAll(i => i.ToString()));
    }

    static void PrintTown(string _title)
    {
        var player = Player.Current;
        Console.WriteLine("== " + _title + ": level " + player.level);
        Console.WriteLine("items: " + string.Join(", ", new List<Item>(player.Items.All()).ConvertAll(i => i.ToString())));
        foreach (var entity in player.Entities.All)
        {
            var jobs = entity.GetData<ComponentJobQueueData>();
            Console.WriteLine("  #" + entity.ID + " " + entity.EntityData.name + " (" + entity.GetType().Name + ") at " + entity.ViewObjectPosition
                + (jobs == null ? "" : ", jobs " + jobs.GetJobs().Count + ", drops " + jobs.GetDrop().Length));
        }
    }
}
