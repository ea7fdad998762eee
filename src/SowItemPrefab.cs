/*
 * Draggable recipe or basket icon for the sow and harvest panel. Init with a recipe shows the
 * produced item, or the first component for animals and yards, along with the owned count or a
 * level lock. Init with a sprite makes a basket with id -1. A drag plays the icon animations,
 * while a release without a drag shows a hint.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Mimenia.SDK.GUI;
using Mimenia.SDK;
using Mimenia.SDK.Entities;
using Mimenia.SDK.Items;
using UnityEngine;
using UnityEngine.EventSystems;

public class SowItemPrefab : DragItemPrefab, IPointerUpHandler {
    [SerializeField] protected Transform itemCountTransform;
    [SerializeField] protected Animator sowItemAnim;
    [SerializeField] protected Animator sowItemDragAnim;
    [NonSerialized] public ItemCraftData receipeCraftData;
    /// <summary>
    /// Id of the recipe's first component, used for the icon on animal and yard entries and for the
    /// item hint.
    /// </summary>
    int resId;

    protected override void OnEnable() {
        base.OnEnable();
        StartCoroutine(AnimDelay());
    }

    IEnumerator AnimDelay() {
        sowItemAnim.speed = 0;
        if (sowItemDragAnim != null) {
            sowItemDragAnim.speed = 0;
        }

        yield return null;
        // The delay grows with index but more slowly each step: index 0 gives 0 s, index 1 gives
        // 0.11 s, and index 3 gives 0.36 - 0.09 = 0.27 s.
        float t = 0.12f * index - 0.02f * index * index / 2;
        yield return new WaitForSeconds(t);
        sowItemAnim.speed = 1;
        if (sowItemDragAnim != null) {
            sowItemDragAnim.speed = 1;
        }
    }

    protected override void ShowHint() {
        // Baskets have no recipe, so they never show a hint.
        if (receipeCraftData == null) {
            return;
        }

        if (showHint) {
            // Factory and farm entries show the full recipe; other entries show only the first
            // component's item, with a count of 0.
            if (category == EntityCategory.Factory || category == EntityCategory.Farm) {
                GUIManager.Instance.GetWindow<UIReceipeHint>()
                    .Init(receipeCraftData);
            }
            else {
                GUIManager.Instance.GetWindow<UIItemHInt>()
                    .Init(new Item(ItemDatabase.instance[resId], 0));
            }
        }
    }

    protected void HideHint() {
        GUIManager.Instance.GetWindow<UIReceipeHint>().Close();
    }

    public void Init(ItemCraftData receipe, EntityCategory category, bool _active = true) {
        receipeCraftData = receipe;
        // Snaps both animations to "Stop" and recenters the icon, so a repeated Init starts from a
        // still, centered state.
        sowItemAnim.CrossFade("Stop", 0);
        if (sowItemDragAnim != null) sowItemDragAnim.CrossFade("Stop", 0);
        image.transform.localPosition = Vector3.zero;
        this.category = category;
        myId = receipe.Item.id;
        resId = receipe.Components.First(default(Item)).id;
        // The same id feeds both the icon and the owned count below.
        int id = (category == EntityCategory.Animal || category == EntityCategory.Yard) ? resId : myId;
        var idata = ItemDatabase.instance[id];
        image.sprite = ItemDatabase.instance[id].icon;
        SetStartPosition();
        // Only farm entries lock by level. With an item level of 5 and a player level of 3, it
        // shows "lv5", hides the count and disables the entry regardless of _active.
        if (category == EntityCategory.Farm && idata.Level > Player.Current.level) {
            Active = false;
            needLevelText.text = "lv" + idata.Level;
            needLevelText.gameObject.SetActive(true);
            itemCountTransform.gameObject.SetActive(false);
            Discolor(false);
        }
        else {
            // Resets the count badge position, which OnEndDrag also restores.
            itemCountTransform.localPosition = new Vector3(-39, 30);
            countText.text = Player.Current.Items.ItemCount(id).ToString();
            countText.enabled = true;
            needLevelText.gameObject.SetActive(false);
            itemCountTransform.gameObject.SetActive(true);
            Active = _active;
            Discolor(_active);
        }
    }

    public void Init(Sprite basket, EntityCategory category, bool _active = true) {
        receipeCraftData = null;
        SetStartPosition();
        itemCountTransform.gameObject.SetActive(false);
        Discolor(_active);
        image.transform.localPosition = Vector3.zero;
        image.sprite = basket;
        this.category = category;
        myId = -1;
        needLevelText.gameObject.SetActive(false);
        Active = _active;
    }

    public override void OnBeginDrag(PointerEventData eventData) {
        // Baskets, with id -1, keep their animations still during a drag.
        if (Active && myId > 0) {
            sowItemAnim.CrossFade("Play", 0);
            if (sowItemDragAnim != null) sowItemDragAnim.CrossFade("Play", 0);
        }

        // Any open recipe hint closes before the base drag logic runs.
        HideHint();
        base.OnBeginDrag(eventData);
    }

    public override void OnEndDrag(PointerEventData eventData) {
        sowItemAnim.CrossFade("Stop", 0);
        if (sowItemDragAnim != null) sowItemDragAnim.CrossFade("Stop", 0);
        itemCountTransform.localPosition = new Vector3(-39, 30);
        base.OnEndDrag(eventData);
    }

    public override void OnDrag(PointerEventData eventData) {
        // Refreshes the displayed owned count on each drag frame for active farm entries.
        if (Active && category == EntityCategory.Farm) {
            countText.text = Player.Current.Items.ItemCount(
                (category == EntityCategory.Animal || category == EntityCategory.Yard) ? resId : myId)
                .ToString();
        }

        base.OnDrag(eventData);
    }

    public void OnPointerUp(PointerEventData eventData) {
        // A release that ends a drag shows no hint.
        if (!isDrug)
            ShowHint();
    }
}
