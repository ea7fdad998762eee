/*
 * One price row for an item: Init shows the current player's held and needed counts, a tick when
 * enough is held, and otherwise a buy button that purchases the shortage through Payment.
 */
using System;
using System.Collections.Generic;
using Mimenia.SDK.Items;
using UnityEngine;
using UnityEngine.UI;

namespace Mimenia.SDK.Plugins
{
    /// <summary>
    /// Price row: icon, "held/needed", a tick when enough is held, otherwise a button that buys the
    /// shortage and then calls back.
    /// </summary>
    public class BuyItemPrefab : MonoBehaviour
    {
        [SerializeField] private Image image;
        [SerializeField] private Text countText;
        [SerializeField] private Button buyButton;
        [SerializeField] private GameObject tick;

        private Item item;
        private Action onBought;
        private StatisticTag statisticTag;
        private GameObject targetObject;

        private void Awake()
        {
            buyButton.onClick.AddListener(Buy);
        }

        public void Init(Item _item, Action _onBought, StatisticTag _tag, GameObject _object)
        {
            item = _item;
            onBought = _onBought;
            statisticTag = _tag;
            targetObject = _object;

            int need = _item.Count;
            int held = Player.Current.Items.ItemCount(_item.id);
            image.sprite = _item.Data.icon;
            // Needing 5 and holding 3 shows "3/5" with the buy button; holding 5 shows the tick.
            countText.text = held + "/" + need;
            tick.SetActive(held >= need);
            buyButton.gameObject.SetActive(held < need);
        }

        private void Buy()
        {
            // The lambda reads onBought when the purchase calls back, so a later Init changes
            // which callback runs; the row itself isn't refreshed here.
            Payment.PurchaseShortage(new List<Item> { item }, statisticTag, () => { onBought(); }, null, targetObject);
        }
    }
}
