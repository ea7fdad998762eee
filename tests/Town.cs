using Mimenia.SDK;
using UnityEngine;

/// <summary>
/// A fresh start for each test: the engine reset, the start's scene built and one frame run.
/// </summary>
public static class Town
{
    public static Player Start()
    {
        Engine.Reset();
        Scene.Build();
        Engine.Step();
        return Player.Current;
    }
}
