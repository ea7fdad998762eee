/*
 * An item lying on the map as a sprite at a world position. Clicking it adds the item to the
 * current player's items and then destroys the object.
 */
using Mimenia.SDK;
using Mimenia.SDK.Items;
using Mimenia.SDK.Plugins;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// An item lying on the map; a tap picks it up.
/// </summary>
public class ItemObject : MonoBehaviour, IPointerClickHandler
{
    public Item Item { get; private set; }

    public static ItemObject Create(ItemLight _item, Vector3 _position)
    {
        var go = new GameObject("Item " + _item.id);
        go.transform.position = _position;
        go.AddComponent<SpriteRenderer>().sprite = _item.Data.icon;
        var res = go.AddComponent<ItemObject>();
        // Keeps the full item form of the light item for the pickup.
        res.Item = _item.AsItem;
        return res;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // Adds the item with ProcessMethod.NoCheck, then removes the map object.
        Player.Current.Items.AddItem(Item, gameObject, StatisticTag.DESTROY, ProcessMethod.NoCheck);
        Destroy(gameObject);
    }
}
