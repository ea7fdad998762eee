/*
 * Festival trader slot that shows an item for sale with its buy price and count, or a grayed,
 * checked empty state once it is bought. Clicking an unsold slot buys through the owner's trader.
 */
using Mimenia.SDK;
using Mimenia.SDK.Items;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class FestivalSellBoxItem : GUIItem, IPointerClickHandler {
    [SerializeField] Text priceText;
    [SerializeField] Text itemCountText;
    [SerializeField] Image itemIcon;
    [SerializeField] Image okIcon;
    EntityTrader.ItemFlagged _myItem;

    public UINewFestivalInterface Owner;

    public void ShowEmpty(Sprite itemSprite) {
        // Hides the whole price group through the price text's parent object.
        priceText.transform.parent.gameObject.SetActive(false);
        itemIcon.sprite = itemSprite;
        itemIcon.material = Materials.Get(MaterialType.Grayscale);
        okIcon.enabled = true;
        itemCountText.enabled = false;
        // A null item makes later clicks do nothing.
        _myItem = null;
    }

    public void ShowItem(EntityTrader.ItemFlagged item) {
        if (item.IsBought) {
            ShowEmpty(item.Data.icon);
            return;
        }

        priceText.transform.parent.gameObject.SetActive(true);

        // Shows only the count of the trader's buy price, not which currency it is.
        priceText.text = Owner.Trader.GetBuyPrice(item).Count.ToString();
        itemIcon.material = null;
        itemIcon.sprite = item.Data.icon;
        okIcon.enabled = false;
        _myItem = item;
        itemCountText.enabled = true;
        itemCountText.text = "x" + item.Count;
    }

    public void OnPointerClick(PointerEventData eventData) {
        if (_myItem == null) return;

        if (Owner.Trader.Buy(_myItem)) {
            // The slot turns empty only if Buy reports success.
            ShowEmpty(_myItem.Data.icon);
        }
    }
}
