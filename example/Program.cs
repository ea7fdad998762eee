using System;
using System.Collections.Generic;
using System.Linq;
using Mimenia.SDK;
using Mimenia.SDK.Entities;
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
        Deliveries.BuildQuestGivers();
        DeliveriesDay(player);
    }

    /// <summary>
    /// The port, the caravan, the order board, the mermaid, the quest desk and the reminders.
    /// </summary>
    static void DeliveriesDay(Player _player)
    {
        var port = Deliveries.Port;
        var caravan = Deliveries.Caravan;
        var board = Deliveries.Board;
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
        Deliveries.Mermaid.CompleteQuest();
        Console.WriteLine("mermaid: " + quest.tasks[0].Item + " delivered, next asks " + Deliveries.Mermaid.Quest.tasks[0].Item);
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
                + (jobs == null ? "" : ", jobs " + jobs.GetJobs().Count + ", drops " + jobs.GetDrop().Count));
        }
    }
}
