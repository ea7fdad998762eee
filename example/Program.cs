using System;
using System.Collections.Generic;
using Mimenia.SDK;
using Mimenia.SDK.Entities;
using Mimenia.SDK.Items;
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
        FarmScene.Run();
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
