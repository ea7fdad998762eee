using System;
using System.Collections.Generic;
using Mimenia.SDK.Items;
using Mimenia.SDK.Plugins;
using UnityEngine;

namespace Mimenia.SDK.GUI
{
    /// <summary>
    /// Offers the missing items for gems: Accept pays, Decline (and the X) gives up.
    /// </summary>
    public class UINeedResourcesInterface : WindowBase
    {
        public List<Item> Shortage { get; private set; }

        public int GemPrice { get; private set; }

        private Action accept;
        private Payment.EventHandler decline;

        public void Set(List<Item> _shortage, int _gemPrice, Action _accept, Payment.EventHandler _decline, StatisticTag _tag, GameObject _object)
        {
            Shortage = _shortage;
            GemPrice = _gemPrice;
            accept = _accept;
            decline = _decline;
        }

        public void Accept()
        {
            var action = accept;
            accept = null;
            decline = null;
            action();
        }

        public override void OnClose()
        {
            var action = decline;
            accept = null;
            decline = null;
            if (action != null)
                action();
        }
    }
}
