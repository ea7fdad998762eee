using System;
using System.Collections.Generic;
using Mimenia.SDK;
using Mimenia.SDK.Entities;
using Mimenia.SDK.Items;
using UnityEngine;

/// <summary>
/// The host's part: builds the first scene in code, drives the engine stand-in for some frames and
/// prints the player's items and the town's entities.
/// </summary>
public static class Program
{
    public static void Main()
    {
        Scene.Build();
        Engine.Advance(1f);

        var player = Player.Current;
        Console.WriteLine("time: " + Time.time.ToString("0.00") + " s, level " + player.level);
        Console.WriteLine("items: " + string.Join(", ", new List<Item>(player.Items.All()).ConvertAll(i => i.ToString())));
        foreach (var entity in player.Entities.All)
        {
            var jobs = entity.GetData<ComponentJobQueueData>();
            Console.WriteLine("  #" + entity.ID + " " + entity.EntityData.name + " (" + entity.GetType().Name + ") at " + entity.ViewObjectPosition
                + (jobs == null ? "" : ", jobs " + jobs.GetJobs().Count + ", drops " + jobs.GetDrop().Length));
        }
        Engine.Quit();
    }
}
