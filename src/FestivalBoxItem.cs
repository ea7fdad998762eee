/*
 * Draws one box of the trader window and turns taps on it into trader actions. Each Show method
 * sets the box's mode, mirrored by the mode switcher, and the item the box stands for, and OnTap
 * picks an action from that mode. Loading a box opens the storage picker with callbacks backed by
 * the owner's trader, and accepting writes the item back to the owner at this box's index. Owner
 * must be set before the loaded, buy and slot views are drawn, since they read prices from its
 * trader.
 */
using Mimenia.SDK;
using Mimenia.SDK.Items;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class FestivalBoxItem : GUIItem, IPointerClickHandler
{
    [SerializeField] private Text priceText;
    [SerializeField] private Text countText;
    [SerializeField] private Image itemIcon;
    [SerializeField] private Button unloadButton;
    [SerializeField] private EntityModeSwitcher modeSwitcher;
    [SerializeField] private Text slotBuyPrice;
    private Mode _currentMode;
    public UINewFestivalInterface Owner;
    private Item _myItem;

    /// <summary>
    /// Each assignment also sets the switcher to the enum's number, Empty 0 to Slot 4.
    /// </summary>
    private Mode currentMode
    {
        get { return _currentMode; }
        set
        {
            _currentMode = value;
            modeSwitcher.Mode = (int) value;
        }
    }

    void Awake()
    {
        unloadButton.onClick.AddListener(DoUnload);
    }

    private void DoUnload()
    {
        ShowEmpty();
        Owner.AddItem(null, index);
    }

    public void ShowEmpty()
    {
        _myItem = null;
        currentMode = Mode.Empty;
        priceText.text = "???";
    }

    public void ShowLoaded(Item _item)
    {
        currentMode = Mode.Selected;
        unloadButton.gameObject.SetActive(true);
        _myItem = _item;
        itemIcon.sprite = _item.Data.icon;
        priceText.text = Owner.Trader.GetSellPrice(_item).Count.ToString();
        countText.text = _item.Count.ToString();
    }

    public void ShowBuy(EntityTrader.ItemFlagged _item)
    {
        _myItem = _item;
        currentMode = _item.IsBought ? Mode.Sold : Mode.Buy;
        itemIcon.sprite = _item.Data.icon;
        countText.text = _item.Count.ToString();
        priceText.text = Owner.Trader.GetBuyPrice(_item).Count.ToString();
    }


    public void ShowSlotBuy(bool _isSellSlot)
    {
        currentMode = Mode.Slot;
        // The stored item only marks which slot this is: a plain Item for a sell slot, a flagged
        // one for a stock slot, which OnTap tells apart by type.
        _myItem = _isSellSlot ? new Item() : new EntityTrader.ItemFlagged(0, 0);
        slotBuyPrice.text = (_isSellSlot ? Owner.Trader.GetSellSlotPrice() : Owner.Trader.GetBuySlotPrice()).Count.ToString();
    }

    /// <summary>
    /// A coin box is drawn as a loaded box whose unload button is hidden, so it can be collected by
    /// tapping but not cleared.
    /// </summary>
    public void ShowCoin(Item _item)
    {
        ShowLoaded(_item);
        unloadButton.gameObject.SetActive(false);
    }

    enum Mode
    {
        Empty,
        Selected,
        Buy,
        Sold,
        Slot
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        OnTap();
    }

    public void OnTap()
    {
        
        // Sold has no case, so taps on bought goods do nothing.
        switch (currentMode)
        {
            case Mode.Selected:
                // A coin in a slot is a reward; tapping collects it instead of opening storage, and the
                // boxes are redrawn so the rewards left keep the first boxes.
                if (_myItem.id == Player.Current.Items.Coins.id)
                {
                    Owner.Trader.GetReward(_myItem);
                    Owner.Refresh();
                }
                else
                {
                    // The callbacks follow the order UILoadGoods.Init takes: accept, no cancel,
                    // then the trader's buy limit, the sell price and the count already loaded
                    // elsewhere.
                    UINewStorage.GetItem(_myItem, AcceptItem, null, ItemLimiter, GetPrice, LoadedCount);
                }


                break;
            case Mode.Empty:
                _myItem = new Item(null, 0);
                UINewStorage.GetItem(_myItem, AcceptItem, null, ItemLimiter, GetPrice, LoadedCount);
                break;
            case Mode.Buy:
                var checkedItem = (EntityTrader.ItemFlagged) _myItem;

                if (Owner.Trader.Buy(checkedItem, false, null))
                {
                    ShowBuy(checkedItem);
                }

                break;
            case Mode.Slot:
                if (_myItem is EntityTrader.ItemFlagged)
                {
                    Owner.Trader.BuyStockSlot();
                }
                else
                {
                    Owner.Trader.BuySellSlot();
                }

                Owner.Refresh();
                break;
        }
    }

    /// <summary>
    /// Counts units of this good already in the owner's other boxes; the box's own item is passed
    /// as the exception so its current load is not counted against it.
    /// </summary>
    private int LoadedCount(ItemData _itemData, Item _expeption)
    {
        return Owner.ItemInListCount(_itemData, _expeption);
    }

    private Item GetPrice(Item _item)
    {
        return Owner.Trader.GetSellPrice(_item);
    }

    private int ItemLimiter(ItemData _itemData)
    {
        return Owner.Trader.GetMaxBuyCount(_itemData);
    }

    private void AcceptItem()
    {
        Owner.AddItem(_myItem, index);
        AudioController.Play("BoxPut");
    }
}
