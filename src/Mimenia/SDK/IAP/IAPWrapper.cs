using System.Collections.Generic;
using Mimenia.SDK.Items;
using Mimenia.SDK.Plugins;
using Store;
using UnityEngine;

namespace Mimenia.SDK.IAP
{
    /// <summary>
    /// Buys store products: a paid purchase grants its good, adds to the spend and is announced.
    /// </summary>
    public static class IAPWrapper
    {
        /// <summary>
        /// The store's products.
        /// </summary>
        public static readonly List<VirtualGood> Goods = new List<VirtualGood>();

        public static void Purchase(string _tag)
        {
            AppStore.Purchase(_tag, OnPurchase);
        }

        private static void OnPurchase(string _tag, bool _paid)
        {
            VirtualGood good = Goods.Find(_g => _g.tag == _tag);
            if (!_paid || good == null)
            {
                Debug.Log("purchase not done: " + _tag);
                return;
            }
            Player.Current.Items.AddItem(new Item(good.id, good.amount), null, StatisticTag.PROMO, ProcessMethod.Instant, DisplayType.Normal);
            BankBundles.BuySum += Mathf.RoundToInt(good.Cost);
            PlayerItems.OnGlobalPurchased?.Invoke(good);
        }
    }
}
