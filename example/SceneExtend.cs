using System.Collections.Generic;
using System.Reflection;
using Mimenia.SDK.Fences;
using Mimenia.SDK.GUI;
using Mimenia.SDK.Items;
using Mimenia.SDK.Plugins;
using Pathfinding;
using UnityEngine;

/// <summary>
/// The start's part for the need-items, area and storage windows, the hill's unlock and the fences.
/// </summary>
public static class SceneExtend
{
    /// <summary>
    /// Gives each empty inspector field of a game behaviour that holds an object or a component a
    /// blank child, as its prefab would, and fills those children the same way.
    /// </summary>
    public static T Fill<T>(T _behaviour) where T : Component
    {
        var game = typeof(WindowBase).Assembly;
        for (var t = _behaviour.GetType(); t.Assembly == game; t = t.BaseType)
            foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null || f.GetValue(_behaviour) != null)
                    continue;
                var child = new GameObject(f.Name);
                if (f.FieldType == typeof(GameObject))
                    f.SetValue(_behaviour, child);
                else if (typeof(Component).IsAssignableFrom(f.FieldType) && f.FieldType != typeof(MonoBehaviour))
                    f.SetValue(_behaviour, Fill(child.AddComponent(f.FieldType)));
                else
                    continue;
                child.transform.SetParent(_behaviour.transform, false);
            }
        return _behaviour;
    }

    static T Window<T>(GUIManager _gui, MonoBehaviour _row = null) where T : WindowBase
    {
        var go = new GameObject(typeof(T).Name);
        go.SetActive(false);
        go.transform.SetParent(_gui.transform, false);
        var window = Fill(go.AddComponent<T>());
        if (_row != null)
            window.GetComponentInChildren<GUIList>(true).template = _row;
        return window;
    }

    public static T Row<T>() where T : MonoBehaviour
    {
        var go = new GameObject(typeof(T).Name);
        go.SetActive(false);
        return Fill(go.AddComponent<T>());
    }

    public static void Build(GUIManager _gui, Area _hill)
    {
        Storage.Load(Scene.Read("Storage.json"));
        var ok = typeof(UINeedItem).GetField("okButton", BindingFlags.Instance | BindingFlags.NonPublic);
        foreach (var window in new UINeedItem[] { Window<UINeedItem>(_gui, Row<ClickableItemPrefab>()),
            Window<UINeedBuyItem>(_gui, Row<BuyItemPrefab>()), Window<UINeedBuyItemWithPicture>(_gui, Row<BuyItemPrefab>()),
            Window<UIExtendAreaInterface>(_gui, Row<BuyItemPrefab>()) })
            Fill(((Component) ok.GetValue(window)).gameObject.AddComponent<SpriteToggle>());
        Window<UIExtendStorageInterface>(_gui, Row<BuyItemPrefab>());
        var good = Row<ItemPrefab>();
        good.gameObject.AddComponent<UnityEngine.UI.Button>();
        Window<UINewStorage>(_gui, good);
        Window<UIItemHInt>(_gui);

        // The hill costs coins and wheat; its gate shows mode 1 once it is bought.
        _hill.ItemPrice = new List<Item> { new Item(1, 100), new Item(4, 4) };
        Fill(_hill);
        var gate = new GameObject("HillGate");
        gate.SetActive(false);
        var switcher = gate.AddComponent<EntityModeSwitcher>();
        Scene.Wire(switcher, "modes", new[] { new GameObject("Closed"), new GameObject("Open") });
        var switcherArea = gate.AddComponent<EntityModeSwitcherArea>();
        switcherArea.Switcher = switcher;
        switcherArea.Area = _hill;
        gate.SetActive(true);

        var fences = new GameObject("Fences");
        fences.AddComponent<MapSimple>();
        fences.AddComponent<HouseFenceBuilder>();
    }

    /// <summary>
    /// A fence segment of _fence at _position, put on the map.
    /// </summary>
    public static FenceView Fence(HouseFence _fence, Vector3 _position)
    {
        var go = new GameObject("Fence");
        var view = go.AddComponent<FenceView>();
        var sprite = new GameObject("Sprite").AddComponent<SpriteRenderer>();
        sprite.transform.SetParent(go.transform, false);
        sprite.sprite = new Sprite { name = "fence" };
        Scene.Wire(view, "Door", new Sprite { name = "door" });
        Scene.Wire(view, "Fence", sprite.sprite);
        view.Tile = new FenceTile { Fence = _fence, Node = new GridNode { position = _position }, go = go, View = view };
        _fence.FenceTiles.Add(view.Tile);
        view.Set();
        return view;
    }
}
