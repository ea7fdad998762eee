using System;
using Mimenia.SDK;
using Mimenia.SDK.Entities;
using Mimenia.SDK.Quests;
using UnityEngine;

/// <summary>
/// The host's part: builds the first scene in code, drives the engine stand-in and prints what ran.
/// </summary>
public static class Program
{
    public static void Main()
    {
        Scene.Build();
        Engine.Advance(1f);
        Print("loaded");

        // A day in town: the field grows wheat, a tap brings it in, the mill takes it.
        var player = Player.Current;
        var field = player.Entities.GetEntity("field");
        field.GetData<ComponentJobQueueData>().AddJob(field.EntityData.GetSettings<ComponentJobQueueSettings>().RecipeList[0]);
        Engine.Advance(21f);
        Map.Tap(field.ViewGameObject);
        Map.Tap(player.Entities.GetEntity("town_hall").ViewGameObject);
        var order = player.Tasks.AddQuest(TaskDatabase.instance[1]);
        Console.WriteLine("order: " + string.Join(", ", order.tasks.ConvertAll(t => t.Item.ToString()))
            + " for " + string.Join(", ", order.rewards.ConvertAll(r => r.Item.ToString())));
        Print("after a day");
        foreach (var e in Engine.Exceptions)
            Console.WriteLine("exception: " + e.Message);
    }

    static void Print(string _title)
    {
        var player = Player.Current;
        Console.WriteLine("== " + _title + ": level " + player.level + ", message \"" + SoaringText.instance.Message + "\"");
        Console.WriteLine("items: " + string.Join(", ", new System.Collections.Generic.List<Mimenia.SDK.Items.Item>(player.Items.All()).ConvertAll(i => i.ToString())));
        foreach (var entity in player.Entities.All)
        {
            var jobs = entity.GetData<ComponentJobQueueData>();
            Console.WriteLine("  #" + entity.ID + " " + entity.EntityData.name + " (" + entity.GetType().Name + ") at " + entity.ViewObjectPosition
                + (jobs == null ? "" : ", jobs " + jobs.GetJobs().Count + ", drops " + jobs.GetDrop().Count));
        }
    }
}
