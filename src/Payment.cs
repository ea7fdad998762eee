/*
 * Charges item prices for the player and, where resources fall short, offers to cover the gap with
 * gems. A single-item gem price is taken directly or sends the player to the gem bank page. Other
 * prices are taken in full when held; when only coins are missing the player goes to the coin bank
 * page; otherwise UINeedResourcesInterface opens with the gem cost of the shortage. Gem payments
 * set DidPaid, which a coroutine hosted on Player.Current clears half a second after the latest
 * payment.
 */
using Mimenia.SDK;
using Mimenia.SDK.GUI;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Items = Mimenia.SDK.Items;
using Plugins = Mimenia.SDK.Plugins;

public static class Payment
{
    public delegate void EventHandler();

    #region Static

    static Coroutine payment;
    static GUIManager gui { get { return GUIManager.Instance; } }

    /// <summary>
    /// True for 0.5 seconds after the latest gem payment; plain resource payments do not set it.
    /// </summary>
    public static bool DidPaid { get; private set; }

    static void DoPay()
    {
        DidPaid = true;
        if (payment != null)
            Player.Current.StopCoroutine(payment);
        payment = Player.Current.StartCoroutine(PayTimeout());
    }

    static IEnumerator PayTimeout()
    {
        yield return new WaitForSeconds(0.5f);
        DidPaid = false;
        payment = null;
    }
    
    public static void Pay(Items.Item item, Plugins.StatisticTag pStatisticTag, EventHandler payAcceptedFunc, EventHandler payDeclinedFunc, GameObject obj)
    {
		var items = Player.Current.Items;

        // Gem prices never reach the shortage window: with enough gems they are removed and
        // accepted, and with too few the bank page opens and decline runs.
        if (item.id == items.Gems.id) {
            var list = new List<Items.Item> { item };
            if (Player.Current.Items.CanRemoveItems(list))
            {
                Player.Current.Items.RemoveItems(list, obj, pStatisticTag);
                DoPay();
                if(payAcceptedFunc != null) payAcceptedFunc();
            }
            else
            {
                UIBank.ShowPage(Player.Current.Items.Gems.id, pStatisticTag);
                if (payDeclinedFunc != null) payDeclinedFunc();
            }

            return;
        }
        
        Pay(new List<Items.Item> { item }, pStatisticTag, payAcceptedFunc, payDeclinedFunc, obj);
    }

    public static void Pay(IList<Items.Item> price, Plugins.StatisticTag pStatisticTag, EventHandler payAcceptedFunc, EventHandler payDeclinedFunc, GameObject obj)
    {
        // Only a single-item gem price takes the direct path; a gem inside a longer price list
        // goes through the shortage logic.
        if (price.Count == 1)
        {
            var item = price[0];
            
            var items = Player.Current.Items;
            
            if (item.id == items.Gems.id) {
                var list = new List<Items.Item> { item };
                if (Player.Current.Items.CanRemoveItems(list))
                {
                    Player.Current.Items.RemoveItems(list, obj, pStatisticTag);
                    DoPay();
                    if(payAcceptedFunc != null) payAcceptedFunc();
                }
                else
                {
                    UIBank.ShowPage(Player.Current.Items.Gems.id, pStatisticTag);
                    if (payDeclinedFunc != null) payDeclinedFunc();
                }
                return;
            }
        }
        
        // For example, a price of 100 coins and 5 of item X, with 120 coins and 2 X held, gives a
        // shortage of 3 X.
        var shortage = GetResourceShortage(price);

        if (shortage.Count == 0)
        {
            Player.Current.Items.RemoveItems(price, obj, pStatisticTag);
            if(payAcceptedFunc != null) payAcceptedFunc();
        }
        else
        {
            var window = GUIManager.Instance.GetWindow<UINeedResourcesInterface>();
            var gemPrice = GetHardPrice(shortage);

            var pp = shortage.Count == 1 &&
                     shortage.First(null).id == Player.Current.Items.Coins.id;

            // When only coins are missing, the gem offer is skipped; decline runs before the coin
            // bank page opens.
            if (pp)
            {
                if(payDeclinedFunc != null) payDeclinedFunc();
                UIBank.ShowPage(Player.Current.Items.Coins.id, pStatisticTag);
                return;
            }

            window.Set(shortage, gemPrice,
                () =>
                {
                    var gemId = Player.Current.Items.Gems.id;
                    var list = new List<Items.Item> { new Items.Item(gemId, gemPrice) };
                    if (Player.Current.Items.CanRemoveItems(list))
                    {
                        // Gems are taken first, then RemoveItems takes whatever is held of each
                        // price item, since the gems paid for the rest.
                        DoPay();
                        Player.Current.Items.RemoveItems(list, obj, pStatisticTag);
                        RemoveItems(price, obj, pStatisticTag);
                        window.Close();
                        if (payAcceptedFunc != null) payAcceptedFunc();
                    }
                    else
                    {
                        UIBank.ShowPage(Player.Current.Items.Gems.id, pStatisticTag);
                        if (payDeclinedFunc != null) payDeclinedFunc();
                    }
                },
                payDeclinedFunc,
                pStatisticTag, obj);
            window.Open();
        }
    }

    /// <summary>
    /// Unlike Pay, the price itself is not removed. The gem purchase adds the missing items,
    /// hidden, so the caller can spend the full amount afterwards. An empty shortage accepts at
    /// once.
    /// </summary>
    public static void PurchaseShortage(List<Items.Item> items, Plugins.StatisticTag pStatisticTag, EventHandler payAcceptedFunc, EventHandler payDeclinedFunc, GameObject obj)
    {
        var shortage = GetResourceShortage(items);
        if (shortage.Count == 0)
        {
            if(payAcceptedFunc != null) payAcceptedFunc();
        }
        else
        {
            var window = GUIManager.Instance.GetWindow<UINeedResourcesInterface>();
            var gemPrice = GetHardPrice(shortage);
            window.Set(shortage, gemPrice, 
                () =>
                {
                    var gemId = Player.Current.Items.Gems.id;
                    var list = new List<Items.Item> { new Items.Item(gemId, gemPrice) };
                    if (Player.Current.Items.CanRemoveItems(list))
                    {
                        DoPay();
                        Player.Current.Items.RemoveItems(list, obj, pStatisticTag);
                        Player.Current.Items.AddItems(shortage, null, pStatisticTag, Items.ProcessMethod.NoCheck, Items.DisplayType.Hidden);
                        window.Close();
                        if(payAcceptedFunc != null) payAcceptedFunc();
                    }
                    else
                    {
                        UIBank.ShowPage(Player.Current.Items.Gems.id, pStatisticTag);
                        if (payDeclinedFunc != null) payDeclinedFunc();
                    }
                }, 
                payDeclinedFunc,
                pStatisticTag, obj);
            window.Open();
        }
    }

    static List<Items.Item> GetResourceShortage(IList<Items.Item> price)
    {
        var res = new List<Items.Item>();

        foreach (var item in price)
        {
            // Count is cast to int; only positive deficits are listed, each with the missing
            // amount.
            var s = (int)item.Count - Player.Current.Items.ItemCount(item.id);
            if (s > 0) res.Add(new Items.Item(item.id, s));
        }

        return res;
    }

    public static int GetHardPrice(List<Items.Item> items)
    {
        var price = 0;

        foreach (var item in items)
        {
            price += GetHardPrice(item);
        }

        return price;
    }

    public static int GetHardPrice(Items.Item item)
    {
        // A missing item or missing item data is priced at zero.
        if (item == null || item.Data == null)
        {
            return 0;
        }
        var hardPr = 0;
        // Items in categories after HardCurrency cost at least their count; every item otherwise
        // costs the coin conversion of count times BasicPrice. For example, 3 items with
        // BasicPrice 10 cost CoinPrice(30), and at least 3 for such a category.
        if (item.Category > Items.ItemCategory.HardCurrency)
        {
            hardPr = (int) item.Count;
        }
        return Mathf.Max(GamePricing.CoinPrice((int) item.Count*item.Data.BasicPrice), hardPr);
    }

    public static int GetShortageHardPrice(List<Items.Item> items)
    {
        var shortage = GetResourceShortage(items);
        return GetHardPrice(shortage);
    }

    static void RemoveItems(IList<Items.Item> items, GameObject pObj, Plugins.StatisticTag pStatisticTag)
    {
        foreach (var item in items)
        {
            // Takes the full count when enough is held, and otherwise all that is held; needing 5
            // with 2 held removes 2.
            var s = item.Count - Player.Current.Items.ItemCount(item.id);
            Player.Current.Items.RemoveItems(s <= 0 ? new List<Items.Item> { new Items.Item(item.id , (int)item.Count)} :
                new List<Items.Item> { new Items.Item(item.id, Player.Current.Items.ItemCount(item.id)) }, pObj, pStatisticTag);
        }
    }
    #endregion
}
