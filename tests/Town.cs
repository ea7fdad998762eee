using System.Collections.Generic;
using System.Reflection;
using Mimenia.SDK;
using Mimenia.SDK.GUI;
using Mimenia.SDK.IAP;
using Mimenia.SDK.SocialPlatforms;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// A fresh start for each test: the engine reset, the start's scene built and one frame run.
/// </summary>
public static class Town
{
    /// <summary>
    /// A fresh install, or with _restart the game started again on the same device, with what PlayerPrefs kept.
    /// </summary>
    public static Player Start(bool _restart = false)
    {
        Engine.Reset(_restart);
        // Statics outlive a scene, as in one run of the game: each test starts from a fresh process's values.
        Random.InitState(1);
        SpecialOffers.offertime = -1;
        SpecialOffers.timeout = -1;
        SocialManager.friends.Clear();
        IAPWrapper.Goods.Clear();
        // A scene torn down without its behaviours' Destroy leaves their handlers on the static events.
        foreach (var field in StaticEvents())
            if (!field.IsInitOnly)
                field.SetValue(null, null);
        Scene.Build();
        Engine.Step();
        return Player.Current;
    }

    /// <summary>
    /// The objects whose handlers the game's static events hold.
    /// </summary>
    public static IEnumerable<object> Listeners()
    {
        foreach (var field in StaticEvents())
            if (field.GetValue(null) is System.Delegate handlers)
                foreach (var handler in handlers.GetInvocationList())
                    yield return handler.Target;
    }

    /// <summary>
    /// The game's static delegate fields.
    /// </summary>
    private static IEnumerable<FieldInfo> StaticEvents()
    {
        foreach (var type in typeof(Player).Assembly.GetTypes())
            foreach (var field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                if (typeof(System.Delegate).IsAssignableFrom(field.FieldType) && !type.ContainsGenericParameters)
                    yield return field;
    }

    public static T Window<T>() where T : class
    {
        return GUIManager.Instance.GetWindow<T>();
    }

    /// <summary>
    /// The HUD's count of _id: coins or gems.
    /// </summary>
    public static string Label(int _id)
    {
        var text = _id == ItemDatabase.instance.bankCurrencyId ? "crystalCountText" : "coinsCountText";
        return ((UnityEngine.UI.Text) UIMainInterface.MainInterface.Get(text)).text;
    }

    /// <summary>
    /// Presses the item, drags it over the objects at the given points, a frame each, and lets go.
    /// </summary>
    public static void Drag(DragItemPrefab _item, params Vector3[] _points)
    {
        var press = new PointerEventData { position = new Vector2(0, 0), pressPosition = new Vector2(0, 0) };
        Input.mousePosition = new Vector3(-500, 0, -500);
        _item.OnPointerDown(press);
        _item.OnBeginDrag(press);
        foreach (var point in _points)
        {
            Input.mousePosition = point;
            _item.OnDrag(press);
            Engine.Step();
        }
        _item.OnEndDrag(new PointerEventData { position = new Vector2(200, 0), pressPosition = new Vector2(0, 0) });
    }
}
