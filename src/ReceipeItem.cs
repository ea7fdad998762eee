/*
 * A recipe entry built on DragItemPrefab that adds a lock icon, a decor object and two animators.
 * The animators play while the recipe is being dragged and stop on drag end or re-init. Discolor
 * also toggles the lock icon and decor. On enable, the animators are frozen for a delay that
 * depends on the inherited index, so items start in sequence. Init decides from the entity
 * category whether counts are shown, and that flag also decides whether dragging plays the
 * animation.
 */
using UnityEngine;
using System.Collections;
using Mimenia.SDK;
using Mimenia.SDK.GUI;
using Mimenia.SDK.Entities;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Mimenia.SDK.Plugins;

public class ReceipeItem : DragItemPrefab
{
    protected EntityBusiness entity;
    public ItemCraftData receipeCraftData;

    [SerializeField]
    protected Image lockImage;
    [SerializeField]
    protected GameObject decor;
    [SerializeField]
    protected Animator sowItemAnim;
    [SerializeField]
    protected Animator sowItemDragAnim;

    protected override void Discolor(bool key)
    {
        lockImage.enabled = !key;
        decor.SetActive(key);

        base.Discolor(key);
    }

    protected override void SetStartPosition()
    {
        lockImage.transform.rotation = Quaternion.identity;

        base.SetStartPosition();
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        StartCoroutine(AnimDelay());
    }

    IEnumerator AnimDelay()
    {
        sowItemAnim.speed = 0;
        if (sowItemDragAnim != null)
        {
            sowItemDragAnim.speed = 0;
        }
        // One frame passes with both animators frozen before the delay is computed.
        yield return null;

        // The delay is 0.12·index − 0.01·index²: index 0 waits 0, index 3 waits 0.27 s, index 6
        // reaches 0.36 s, and from there it shrinks back to 0 at index 12.
        float t = 0.12f * index - 0.02f * index * index / 2;
        yield return new WaitForSeconds(t);

        sowItemAnim.speed = 1;
        if (sowItemDragAnim != null)
        {
            sowItemDragAnim.speed = 1;
        }
    }

    public void Init(Sprite basket, EntityBase _entity, ItemCraftData receipe, bool _active = true, int itemId = -1, bool _showHint = false)
    {
        if (sowItemAnim != null)
        {
            sowItemAnim.CrossFade("Stop", 0);
        }
        if (sowItemDragAnim != null)
        {
            sowItemDragAnim.CrossFade("Stop", 0);
        }

        showHint = _showHint;

        entity = _entity as EntityBusiness;
        receipeCraftData = receipe;
        // Counts are shown only for Garbage, Farm, Clicker and Plant entities, and only when the
        // recipe is active.
        showCount = (_entity.EntityData.Category == EntityCategory.Garbage ||
             _entity.EntityData.Category == EntityCategory.Farm ||
             _entity.EntityData.Category == EntityCategory.Clicker ||
             _entity.EntityData.Category == EntityCategory.Plant)
             && _active;

        // Resets the colour because the base Init may have left the warning colour from an earlier
        // use.
        countText.color = Color.white;
        base.Init(basket, _entity.EntityData.Category, showCount, _active, itemId, showHint);
        // The base Init only zeroes the image's local position; this also reparents it, resets its
        // sibling order and straightens the lock icon.
        SetStartPosition();
    }

    protected override void ShowHint()
    {
        if (showHint)
        {
            // Only these building categories get the recipe hint window; any other category, or
            // showHint false, falls through to the base hint.
            if (category == EntityCategory.Farm || category == EntityCategory.Factory || category == EntityCategory.House
                || category == EntityCategory.Crafter || category == EntityCategory.Administration)
            {
                GUIManager.Instance.GetWindow<UIReceipeHint>().Init(receipeCraftData);
                return;
            }
        }
        base.ShowHint();
    }

    protected override void HideHint()
    {
        GUIManager.Instance.GetWindow<UIReceipeHint>().Close();
        GUIManager.Instance.GetWindow<UIItemHInt>().Close();
    }

    public override void OnDrag(PointerEventData eventData)
    {
        base.OnDrag(eventData);
    }

    public override void OnBeginDrag(PointerEventData eventData)
    {
        // The drag animation also requires showCount, but the base drag below still runs under its
        // own Active and Draggable check.
        if (Active && showCount && Draggable)
        {
            ActiveBG(false);
            sowItemAnim.CrossFade("Play", 0);
            if (sowItemDragAnim != null)
            {
                sowItemDragAnim.CrossFade("Play", 0);
            }
        }

        base.OnBeginDrag(eventData);
    }


    public override void OnEndDrag(PointerEventData eventData)
    {
        // When inactive or not draggable, nothing runs here, including the base end-drag that
        // returns the image and raises the drop events.
        if (Active && Draggable)
        {
            sowItemAnim.CrossFade("Stop", 0);
            if (sowItemDragAnim != null)
            {
                sowItemDragAnim.CrossFade("Stop", 0);
            }

            base.OnEndDrag(eventData);
        }
    }
}
