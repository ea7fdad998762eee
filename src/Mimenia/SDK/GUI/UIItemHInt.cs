using Mimenia.SDK.Items;
using UnityEngine;
using UnityEngine.UI;

namespace Mimenia.SDK.GUI
{
    /// <summary>
    /// Hint window for one item: its icon, name and how many the player holds.
    /// </summary>
    public class UIItemHInt : WindowBase
    {
        [SerializeField] private Image icon;
        [SerializeField] private Text nameText;
        [SerializeField] private Text countText;

        public void Init(Item _item)
        {
            icon.sprite = _item.Data.icon;
            nameText.text = _item.Data.name;
            countText.text = Player.Current.Items.ItemCount(_item.id).ToString();
            Open();
        }
    }
}
