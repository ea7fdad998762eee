using System;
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
    }
}
