/*
 * Runs the trader window with a Buy tab and a Sell tab, switched by tab clicks. Refresh rebuilds
 * the box list for the current tab and starts one countdown coroutine, stopping all running ones
 * first, so only one countdown runs at a time. In Sell mode the goods the player has loaded are
 * kept in exportItemArray, one entry per sell box with empty entries for unused boxes; boxes write
 * into it through AddItem, and negative item changes reported by the player's inventory reduce it.
 * The action button speeds up restock or selling, or sells the loaded goods.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Mimenia.SDK.GUI;
using Mimenia.SDK.Items;
using System;
using System.Collections;
using Mimenia.SDK.Entities;
using Mimenia.SDK;
using Mimenia.SDK.Plugins;
using Mimenia.SDK.Tools;

public class UINewFestivalInterface : WindowBase
{
    [Header("Locale")]
    [SerializeField] private Text title;
    [SerializeField] private Text header;
    [SerializeField] private Text bottomMessage;
    [SerializeField] private Text bottomSubmessage;
    [Header("Button")]
    [SerializeField] private Button actionButton;
    [SerializeField] private Text buttonText;
    [SerializeField] private GameObject buttonItemPanel;
    [SerializeField] private Text buttonIconCount;
    [Header("Lists")]
    [SerializeField] private GUIList itemList;
    [SerializeField] private GroupLayoutPool tabs;
    [SerializeField] private Sprite[] tabImages = new Sprite[Enum.GetNames(typeof(Mode)).Length];
    public static UINewFestivalInterface Instance;
    private Mode mode;
    [NonSerialized] public EntityTrader Trader;
    private Item[] exportItemArray = new Item[0];

    private List<Item> exportItemList
    {
        get
        {
            var value = new List<Item>();

            foreach (var item in exportItemArray)
            {
                if (item != Item.Empty)
                {
                    value.Add(item);
                }
            }

            return value;
        }
    }

    /// <summary>
    /// A loaded count of 0 is stored as an empty entry; Open is then called again with the same
    /// trader to redraw the boxes.
    /// </summary>
    public void AddItem(Item item, int index)
    {
        if (item != Item.Empty)
        {
            if (item.Count == 0)
            {
                item = null;
            }
        }

        exportItemArray[index] = item;
        Open(Trader);
    }

    /// <summary>
    /// True only when exactly one box holds this good; two boxes of it give false.
    /// </summary>
    public bool IsOneInList(Item pItem)
    {
        int count = 0;

        foreach (var item in exportItemArray)
        {
            if (item != Item.Empty)
            {
                if (pItem.id == item.id)
                {
                    count++;
                }
            }
        }

        return count == 1;
    }

    public int ItemInListCount(ItemData pItem, Item _expection = null)
    {
        int count = 0;

        foreach (var item in exportItemArray)
        {
            if (item != Item.Empty)
            {
                if (pItem.id == item.id)
                {
                    // The exception is matched by reference, so the box being edited is left out
                    // of the sum: boxes of 4 and 3 wood, editing the 3, give 4.
                    if (!ReferenceEquals(item, _expection))
                    {
                        count += item.Count;
                    }
                }
            }
        }

        return count;
    }

    /// <summary>
    /// Returns 0 when the position is out of range, empty or holds a different good; _default is
    /// never used.
    /// </summary>
    public int ItemInListCount(int _position, Item pItem, int _default = 0)
    {
        if (exportItemArray.IsInRange(_position) && exportItemArray[_position] != Item.Empty && exportItemArray[_position].id == pItem.id)
        {
            return exportItemArray[_position].Count;
        }

        return 0;
    }

    public override bool Open(EntityBase _entity)
    {
        // Any entity that is not a trader is refused with false.
        Trader = _entity as EntityTrader;

        if (Trader == null)
        {
            return false;
        }

        // An available trader opens or refreshes the window and returns true; otherwise a progress
        // window shows the wait with a speed-up action that reopens this window, and false is
        // returned.
        if (Trader.IsAvailable)
        {
            if (Open() || IsOpened)
            {
                Refresh();
                return true;
            }
        }
        else
        {
            GUIElement<WindowBase>.GetElement<UIProgressInterface>().Open(
                Clocks.ToTime(Trader.NextAvailable),
                Trader.NextAvailableDuration,
                Trader.EntityData.name.CapitalLocalize()
                , () =>
                {
                    Trader.SellSpeedup();
                    Open(Trader);
                },
                Trader.SellSpeedupPrice
            );
        }

        return false;
    }

    public IEnumerator RefreshImport(int closestHour)
    {
        var sec = new WaitForSeconds(1);

        while (true)

        {
            int nextHour = Clocks.GetClosestHour(Trader.RestockHours);
            var nextTime = new DateTime();

            // The next restock falls today if its hour is still ahead, else tomorrow: at 14:30 an
            // hour of 18 counts down to 18:00 today, an hour of 6 or 14 to that hour tomorrow.
            if (nextHour > DateTime.Now.Hour)
            {
                nextTime = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, nextHour, 0, 0);
            }
            else
            {
                nextTime = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, nextHour, 0, 0).AddDays(1);
            }

            bottomSubmessage.text = Clocks.SecToTime((float) (nextTime - DateTime.Now).TotalSeconds);
            buttonIconCount.text = Trader.BuySpeedupPrice().ToString();

            // Once the restock hour given at start is reached the list is rebuilt a second later;
            // Refresh stops this coroutine and starts a new one with the next closest hour.
            if (Player.Current.IsTimeReachedNow(closestHour))
            {
                yield return sec;
                Refresh();
            }

            yield return sec;
        }
    }

    public IEnumerator RefreshExport(long _targetTime)
    {
        var sec = new WaitForSeconds(1);

        // Counts down each second until the trader's time is reached, then rebuilds the list.
        while (Clocks.time < _targetTime)
        {
            bottomSubmessage.text = Clocks.SecToTime(_targetTime - Clocks.time);
            buttonIconCount.text = Trader.SellSpeedupPrice().ToString();
            yield return sec;
        }

        yield return null;
        Refresh();
    }

    public void Refresh()
    {
        StopAllCoroutines();
        itemList.Clear();

        switch (mode)
        {
            case Mode.Buy:
                foreach (var item in Trader.Items)
                {
                    itemList.GetItem<FestivalBoxItem>(null, true).ShowBuy(item);
                }

                // A last box offers buying another stock slot.
                itemList.GetItem<FestivalBoxItem>(null, true).ShowSlotBuy(false);
                actionButton.gameObject.SetActive(true);
                title.text = "traderBuyTitle".Localize();
                header.text = "traderBuyHeader".Localize();
                bottomMessage.text = "traderBuyBottom".Localize();
                buttonText.text = "traderBuySpeedup".Localize();
                buttonItemPanel.SetActive(true);
                StartCoroutine(RefreshImport(Clocks.GetClosestHour(Trader.RestockHours)));
                break;
            case Mode.Sell:
                if (Trader.IsAvailable)
                {
                    int i = 0;

                    if (Trader.Reward != null && Trader.Reward.Count > 0)
                    {
                        foreach (var reward in Trader.Reward)
                        {
                            // Rewards take the first boxes, drawn as coins.
                            var item = (FestivalBoxItem) itemList.getElement(i, true);
                            item.ShowCoin(reward);
                            i++;
                        }
                    }

                    // Resizing keeps existing entries and pads with null ones, or drops those past
                    // the trader's sell limit.
                    Array.Resize(ref exportItemArray, Trader.MaxSellItems);

                    // The loop starts after the reward boxes: with 2 rewards and a limit of 5 it
                    // draws entries 2 to 4.
                    for (; i < exportItemArray.Length; i++)
                    {
                        int itemId = exportItemArray[i] == Item.Empty ? -1 : exportItemArray[i].id;
                        int heldCount = Player.Current.Items.ItemCount(itemId);
                        var item = (FestivalBoxItem) itemList.getElement(i, true);
                        // Entries the player no longer holds are emptied, and loaded counts above
                        // the held amount are cut: 10 loaded with 6 held becomes 6.
                        if (exportItemArray[i] == Item.Empty || heldCount <= 0)
                        {
                            item.ShowEmpty();
                            exportItemArray[i] = null;
                        }
                        else
                        {
                            if (exportItemArray[i].Count > heldCount)
                            {
                                exportItemArray[i].Count = heldCount;
                            }

                            item.ShowLoaded(exportItemArray[i]);
                        }
                    }

                    itemList.GetItem<FestivalBoxItem>(null, true).ShowSlotBuy(true);
                }

                title.text = "traderSellTitle".Localize();
                header.text = "traderSellHeader".Localize();

                if (!Trader.IsAvailable)
                {
                    buttonText.text = "traderSellSpeedup".Localize();
                    bottomMessage.text = "traderSellBottom".Localize();
                    actionButton.gameObject.SetActive(true);
                    buttonItemPanel.SetActive(true);
                    StartCoroutine(RefreshExport(Clocks.ToTime(Trader.NextAvailable)));
                }
                else
                {
                    buttonItemPanel.SetActive(false);

                    // The sell button only shows when at least one box is loaded, with the
                    // trader's wait time for those goods below it.
                    if (exportItemList.Count > 0)
                    {
                        actionButton.gameObject.SetActive(true);
                        buttonText.text = "traderDoSell".Localize();
                        bottomMessage.text = "traderSellTime".Localize();
                        bottomSubmessage.text = Clocks.SecToTime(Trader.GetWaitTime(exportItemList));
                    }
                    else
                    {
                        actionButton.gameObject.SetActive(false);
                        bottomMessage.text = "traderSellEmpty".Localize();
                        bottomSubmessage.text = string.Empty;
                    }
                }

                break;
        }
    }

    private void DoAction()
    {
        switch (mode)
        {
            case Mode.Buy:
                Trader.BuySpeedup();
                Refresh();
                break;
            case Mode.Sell:
                if (Trader.IsAvailable)
                {
                    var items = exportItemList;

                    if (items.Count > 0)
                    {
                        if (Trader.Sell(items))
                        {
                            // After a successful sale the loaded goods are dropped before closing;
                            // a failed sale keeps them.
                            exportItemArray = new Item[0];
                            Close();
                        }
                    }
                }
                else
                {
                    // While the trader is unavailable the button is a sell speed-up, and the
                    // window closes after it.
                    Trader.SellSpeedup();
                    Close();
                }

                break;
        }
    }

    public override void OnOpen()
    {
        // Each handler added here is removed in OnClose.
        Player.Current.Items.ItemsUpdatedEvent += ItemUpdate;
        TabItem.onClick += OnTabClicked;

        RefreshTabs();
    }

    public override void OnClose()
    {
        StopAllCoroutines();
        Player.Current.Items.ItemsUpdatedEvent -= ItemUpdate;
        TabItem.onClick -= OnTabClicked;
    }

    private void ItemUpdate(int pId, int removedCount, StatisticTag pStatisticTag)
    {
        // Only negative changes are handled; their size is taken from the entries holding this
        // good in array order, so boxes of 5 and 4 wood with a change of -7 leave the first
        // emptied with 2 still to take, and the second becomes a new item of 2.
        if (removedCount < 0)
        {
            int count = -1 * removedCount;

            for (int i = 0; i < exportItemArray.Length; i++)
            {
                var item = exportItemArray[i];

                if (item != Item.Empty)
                {
                    if (item.id == pId && count > 0)
                    {
                        if (item.Count > count)
                        {
                            int itemCount = item.Count;
                            // The entry gets a new object, so any other reference to the old item
                            // keeps its old count; count then goes negative, which ends the
                            // spreading.
                            Item newItem = new Item(item.id, itemCount - count);
                            exportItemArray[i] = newItem;
                            count -= itemCount;
                        }
                        else
                        {
                            count -= item.Count;
                            exportItemArray[i] = null;
                        }
                    }
                }
            }
        }
    }

    private void OnTabClicked(int _i)
    {
        // Tab numbers map directly to Mode values; a click on the current tab does nothing.
        if (mode == (Mode) _i)
        {
            return;
        }

        mode = (Mode) _i;
        RefreshTabs();
        Refresh();
    }

    protected override void Awake()
    {
        Instance = this;
        base.Awake();
        actionButton.onClick.AddListener(DoAction);
    }

    void Start()
    {
        // One tab is made per mode, numbered by its Mode value, with the current mode's tab
        // active.
        for (int i = 0; i < Enum.GetNames(typeof(Mode)).Length; i++)
        {
            var tab = tabs.getElement(i, true, false).GetComponent<TabItem>();
            tab.gameObject.SetActive(true);
            tab.Init(
                tabImages.Get(i),
                "tab",
                mode == (Mode) i,
                i
            );
        }
    }

    private void RefreshTabs()
    {
        int _i = (int) mode;

        for (int i = 0; i < Enum.GetNames(typeof(Mode)).Length; i++)
        {
            var tab = tabs.getElement(i, false, true).GetComponent<TabItem>();
            // Reset leaves the new-count badges unchanged and only replays each tab's animation.
            tab.Reset(i == _i);
        }
    }

    private enum Mode
    {
        Buy,
        Sell
    }
}
