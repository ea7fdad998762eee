/*
 * Item icon with a free count text; Init(Item) fills it with held/needed for the current player.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Mimenia.SDK.Items
{
    /// <summary>
    /// An item's icon with a count line.
    /// </summary>
    public class ItemPrefab : MonoBehaviour
    {
        public Text countText;
        public Image image;

        public int ItemId { get; private set; }

        /// <summary>
        /// Shows held / needed.
        /// </summary>
        public virtual void Init(Item component)
        {
            // Holding 3 of an item that needs 5 shows "3/5".
            Init(component.id, Player.Current.Items.ItemCount(component.id) + "/" + component.Count);
        }

        public void Init(int _id, string _count)
        {
            ItemId = _id;
            var data = ItemDatabase.instance[_id];
            // An id missing from ItemDatabase clears the icon.
            image.sprite = data == null ? null : data.icon;
            countText.text = _count;
        }
    }
}
