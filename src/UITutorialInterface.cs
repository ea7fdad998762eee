/*
 * Awake stores the latest instance in a static field, so IsOpen works without a reference and is
 * false until an instance has awoken. Each open raises onTutorialOpen.
 */
using System;
using Mimenia.SDK.GUI;

/// <summary>
/// The tutorial's message window.
/// </summary>
public class UITutorialInterface : WindowBase
{
    public static event Action<WindowBase> onTutorialOpen;

    private static UITutorialInterface instance;

    protected override void Awake()
    {
        base.Awake();
        instance = this;
    }

    public static bool IsOpen()
    {
        return instance != null && instance.IsOpened;
    }

    public override void OnOpen()
    {
        onTutorialOpen?.Invoke(this);
    }
}
