/*
 * Runs the quantity picker that loads a chosen good into a target item. Init stores the target and
 * callbacks, filling defaults for any left out, and SelectItem computes the allowed maximum from
 * the player's stock, the limiter and what is already loaded elsewhere. Up and Down step the count
 * within that range, SetProgress redraws bar, count and price, and AcceptItem writes good and
 * count into the target object before calling back. Closing the storage window clears all of this
 * state and fires the cancel callback.
 */
using System;
using Mimenia.SDK;
using Mimenia.SDK.GUI;
using Mimenia.SDK.Items;
using UnityEngine;
using UnityEngine.UI;

public class UILoadGoods : MonoBehaviour
{
    [SerializeField] private Button sendOrder;
    [SerializeField] private Button closeButton;
    [SerializeField] private Image itemImage;
    [SerializeField] private Text itemLoadProgressText;
    [SerializeField] private Text itemNameText;
    [SerializeField] private Text priceText;
    [SerializeField] private Button upButton;
    [SerializeField] private Button downButton;
    [SerializeField] private MainSlider progressBar;
    private Item itemTarget;
    private ItemData itemSelected;
    private int currentCount;
    private int currentMax;
    private Action onSelected;
    private Action onCanceled;
    private Func<ItemData, int> itemLimiter;
    private Func<Item, Item> priceCalculator;
    private Func<ItemData, Item, int> loadedCount;
    public static UILoadGoods Instance;

    private void AcceptItem()
    {
        itemTarget.Data = itemSelected;
        // The target object is changed in place, so the caller that passed it in sees the chosen
        // good and count; the count is clamped again to 0 through the maximum.
        itemTarget.Count = Mathf.Clamp(currentCount, 0, currentMax);
        onSelected.Execute();
        // Clearing the callbacks before closing means a later storage-closed event has no cancel
        // callback left to run for an accepted item.
        onSelected = null;
        onCanceled = null;
        Close();
    }

    private void Up()
    {
        if (currentCount < currentMax)
        {
            currentCount++;
            SetProgress();
        }
    }

    private void Down()
    {
        if (currentCount > 0)
        {
            currentCount--;
            SetProgress();
        }
    }

    private static Easing.EaseFunction dae;

    private int DefaultItemLimiter(ItemData _item)
    {
        return 999;
    }

    private Item DefaultPriceCalculator(Item _item)
    {
        if (_item == Item.Empty || _item.Data == null)
        {
            return new Item(null, 0);
        }

        // The price is the good's basic price times the count in the basic currency, so 3 units at
        // 5 cost 15.
        return new Item(ItemDatabase.instance.basicCurrency, _item.Data.BasicPrice * _item.Count);
    }

    private int LoadedCountDefault(ItemData _item, Item _itemIgnored)
    {
        return 0;
    }

    public void Init(Item _item, Action _onSelected, Action _onCanceled = null, Func<ItemData, int> _itemLimiter = null,
        Func<Item, Item> _priceCalculator = null, Func<ItemData, Item, int> _loadedCount = null)
    {
        itemTarget = _item;
        onSelected = _onSelected;
        onCanceled = _onCanceled;
        itemLimiter = _itemLimiter ?? DefaultItemLimiter;
        priceCalculator = _priceCalculator ?? DefaultPriceCalculator;
        loadedCount = _loadedCount ?? LoadedCountDefault;
        currentCount = _item.Count;
        SelectItem(_item.Data);
    }

    private void SetProgress()
    {
        if (itemSelected != null)
        {
            // A maximum of 0 or less shows an empty bar instead of dividing by it.
            progressBar.SetAnimated((currentMax > 0 ? (float) currentCount / currentMax : 0), 1, Easing.easeOutBounce);
            itemLoadProgressText.text = currentCount + "/" + currentMax;
            priceText.text = currentCount > 0 ? priceCalculator(new Item(itemSelected, currentCount)).Count.ToString() : "0";
        }
        else
        {
            progressBar.value = 0;
            itemLoadProgressText.text = "0/0";
            priceText.text = "0";
        }
    }

    public void SelectItem(ItemData _item)
    {
        if (itemTarget == Item.Empty)
        {
            return;
        }

        // When the same good is chosen again the maximum and count are kept and only the display
        // is redrawn.
        bool isChanged = itemSelected != _item;
        itemSelected = _item;

        if (itemSelected == null)
        {
            itemImage.enabled = false;
            itemNameText.text = string.Empty;
            currentCount = 0;
            currentMax = 0;
            SetProgress();
            return;
        }

        int count = Mimenia.SDK.Player.Current.Items.ItemCount(itemSelected.id);
        int loaded = loadedCount(itemSelected, itemTarget);

        if (isChanged)
        {
            itemNameText.text = itemSelected.name.CapitalLocalize();
            itemImage.enabled = true;
            itemImage.sprite = itemSelected.icon;
            // Example: a limiter of 999, 10 held and 4 in other boxes give a maximum of 6, so a
            // count of 0 becomes 1 and 8 becomes 6; with 3 held and 5 loaded the maximum is below
            // 1 and the count is 0.
            currentMax = Math.Min(
                itemLimiter(itemSelected),
                (count - loaded));
            // Picking a good with any stock keeps the count between 1 and the maximum; without
            // stock the count is 0.
            currentCount = currentMax > 0 ? Mathf.Clamp(currentCount, 1, currentMax) : 0;
        }

        SetProgress();
    }

    private void Awake()
    {
        Instance = this;
        sendOrder.onClick.AddListener(AcceptItem);
        upButton.onClick.AddListener(Up);
        downButton.onClick.AddListener(Down);
        var storageWindow = GUIManager.Instance.GetWindow<UINewStorage>();
        storageWindow.OnThisClosed += OnStorageClosed;
    }

    private void OnStorageClosed()
    {
        itemSelected = null;
        itemTarget = null;
        onCanceled.Execute();
        onSelected = null;
        onCanceled = null;
        itemLimiter = null;
        priceCalculator = null;
        loadedCount = null;
        
    }

    private void Close()
    {
        closeButton.onClick.Invoke();
    }
}
