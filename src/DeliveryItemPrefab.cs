/*
 * Delivery list entry whose mark appears once the player holds the required count. Its image
 * button opens the item hint for the item last passed to Init.
 */
using Mimenia.SDK;
using Mimenia.SDK.GUI;
using Mimenia.SDK.Items;
using UnityEngine;
using UnityEngine.UI;

public class DeliveryItemPrefab : ItemPrefab {
    public GameObject Mark;
    [SerializeField] protected Button ImageButton;
    Item Item;

    void Awake() {
        if (ImageButton == null) {
            Debug.LogWarning("нет кнопки "+gameObject.name);
            return;
        }

        ImageButton.onClick.AddListener(
            () => { GUIManager.Instance.GetWindow<UIItemHInt>().Init(Item); });
    }

    public override void Init(Item component) {
        Item = component;
        var count = component.Count;
        var cur = Player.Current.Items.ItemCount(component.id);
        // Example: with 5 needed, owning 5 turns the mark on, while owning 4 leaves it off.
        Mark.SetActive(cur >= count);   
        base.Init(component);
    }
}
