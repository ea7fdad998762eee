/*
 * Init stores the take callback and fills the icon from ItemDatabase, then opens the window. The
 * take button is wired once in Awake and only closes the window, so every way of closing ends in
 * OnClose.
 */
using System;
using Mimenia.SDK.GUI;
using Mimenia.SDK.Items;
using UnityEngine;
using UnityEngine.UI;

namespace Mimenia.SDK.SocialPlatforms
{
    /// <summary>
    /// Shows a gift of an item for a finished quest; closing it takes the gift.
    /// </summary>
    public class UIGemsGift : WindowBase
    {
        [SerializeField] private Image icon;
        [SerializeField] private Text countText;
        [SerializeField] private Text nameText;
        [SerializeField] private Button takeButton;

        private Action onTake;

        protected override void Awake()
        {
            base.Awake();
            takeButton.onClick.AddListener(Close);
        }

        public void Init(Action _onTake, int _itemId, int _count, string _questName)
        {
            onTake = _onTake;
            icon.sprite = ItemDatabase.instance[_itemId].icon;
            countText.text = _count.ToString();
            nameText.text = _questName;
            Open();
        }

        public override void OnClose()
        {
            // The callback is cleared before it runs, so a second close, even one raised from
            // inside the callback, cannot take the gift twice.
            Action take = onTake;
            onTake = null;
            take?.Invoke();
        }
    }
}
