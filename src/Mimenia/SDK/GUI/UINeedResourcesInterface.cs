/*
 * Window offering to buy a shortage of items for gems. Set fills the item list and the price and
 * keeps the accept and decline callbacks. Accept clears both before calling its own, and OnClose
 * calls decline only if it is still set, so an accepted offer never declines as well.
 */
using System;
using System.Collections.Generic;
using Mimenia.SDK.Items;
using Mimenia.SDK.Plugins;
using UnityEngine;
using UnityEngine.UI;

namespace Mimenia.SDK.GUI
{
    /// <summary>
    /// Offers the missing items for gems: Accept pays, Decline (and the X) gives up.
    /// </summary>
    public class UINeedResourcesInterface : WindowBase
    {
        [SerializeField] private GUIList itemsList;
        [SerializeField] private Text priceText;
        [SerializeField] private Button acceptButton;
        [SerializeField] private Button closeButton;

        public List<Item> Shortage { get; private set; }

        public int GemPrice { get; private set; }

        private Action accept;
        private Payment.EventHandler decline;

        protected override void Awake()
        {
            base.Awake();
            acceptButton.onClick.AddListener(Accept);
            closeButton.onClick.AddListener(Close);
        }

        public void Set(List<Item> _shortage, int _gemPrice, Action _accept, Payment.EventHandler _decline, StatisticTag _tag, GameObject _object)
        {
            Shortage = _shortage;
            GemPrice = _gemPrice;
            accept = _accept;
            decline = _decline;
            itemsList.Clear(0);
            for (int i = 0; i < _shortage.Count; i++)
            {
                (itemsList.getElement(i, true) as ItemPrefab).Init(_shortage[i].id, _shortage[i].Count.ToString());
            }
            priceText.text = _gemPrice.ToString();
        }

        public void Accept()
        {
            // Both callbacks are cleared before accept runs, so if the Close below leads to
            // OnClose, it finds no decline to call.
            var action = accept;
            accept = null;
            decline = null;
            action();
            // A refused payment has already declined and opened the bank: the offer is over.
            Close();
        }

        public override void OnClose()
        {
            // Taken and cleared first, so a second close calls nothing.
            var action = decline;
            accept = null;
            decline = null;
            if (action != null)
                action();
        }
    }
}
