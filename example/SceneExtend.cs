/*
 * Builds the start scene's GUI windows, the hill's purchase gate and the fence objects from code.
 * Window and Row each make an inactive GameObject, add one component and hand it to Prefabs.Fill,
 * so the component's Awake has not run before it is filled. A row passed to Window becomes the
 * template of the window's GUIList. Build loads storage first, then creates the windows, and then
 * prices and fills the hill before wiring its gate.
 */
using System.Collections.Generic;
using Mimenia.SDK.Fences;
using Mimenia.SDK.GUI;
using Mimenia.SDK.Items;
using Mimenia.SDK.Plugins;
using UnityEngine;

/// <summary>
/// The start's part for the need-items, area and storage windows, the hill's unlock and the fences.
/// </summary>
public static class SceneExtend
{
    static T Window<T>(GUIManager _gui, MonoBehaviour _row = null) where T : WindowBase
    {
        var go = new GameObject(typeof(T).Name);
        go.SetActive(false);
        // Parenting with worldPositionStays false keeps the window's local layout under the GUI
        // root instead of preserving its world position.
        go.transform.SetParent(_gui.transform, false);
        var window = Prefabs.Fill(go.AddComponent<T>());
        if (_row != null)
            window.GetComponentInChildren<GUIList>(true).template = _row;
        return window;
    }

    public static T Row<T>() where T : MonoBehaviour
    {
        var go = new GameObject(typeof(T).Name);
        // Rows stay inactive and serve only as list templates.
        go.SetActive(false);
        return Prefabs.Fill(go.AddComponent<T>());
    }

    public static void Build(GUIManager _gui, Area _hill)
    {
        Storage.Load(Scene.Read("Storage.json"));
        // Every window in this array must be a UINeedItem, and each one gets a SpriteToggle added
        // on the object of its okButton.
        foreach (var window in new UINeedItem[] { Window<UINeedItem>(_gui, Row<ClickableItemPrefab>()),
            Window<UINeedBuyItem>(_gui, Row<BuyItemPrefab>()), Window<UINeedBuyItemWithPicture>(_gui, Row<BuyItemPrefab>()),
            Window<UIExtendAreaInterface>(_gui, Row<BuyItemPrefab>()) })
            Prefabs.Fill(((Component) Prefabs.Get(window, "okButton")).gameObject.AddComponent<SpriteToggle>());
        Window<UIExtendStorageInterface>(_gui, Row<BuyItemPrefab>());
        var good = Row<ItemPrefab>();
        // Only the row used by UINewStorage gets a Button.
        good.gameObject.AddComponent<UnityEngine.UI.Button>();
        Window<UINewStorage>(_gui, good);
        Window<UIItemHInt>(_gui);

        // The hill costs coins and wheat; its gate shows mode 1 once it is bought.
        _hill.ItemPrice = new List<Item> { new Item(1, 100), new Item(4, 4) };
        Prefabs.Fill(_hill);
        var gate = new GameObject("HillGate");
        // The gate stays inactive until the switcher's modes and the area's Switcher and Area are
        // set, so its components wake only with those in place. Mode 0 is Closed and mode 1 is
        // Open.
        gate.SetActive(false);
        var switcher = gate.AddComponent<EntityModeSwitcher>();
        Prefabs.Set(switcher, "modes", new[] { new GameObject("Closed"), new GameObject("Open") });
        var switcherArea = gate.AddComponent<EntityModeSwitcherArea>();
        switcherArea.Switcher = switcher;
        switcherArea.Area = _hill;
        gate.SetActive(true);

        var fences = new GameObject("Fences");
        // This object is active, so Awake runs as each component is added, and HouseFenceBuilder's
        // Awake runs with MapSimple already present.
        fences.AddComponent<MapSimple>();
        fences.AddComponent<HouseFenceBuilder>();
    }
}
