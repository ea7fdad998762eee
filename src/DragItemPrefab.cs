/*
 * A UI item that can be dragged out of its slot and dropped elsewhere. On drag start it lifts its
 * image under a drag parent, during the drag it follows the mouse in canvas space, and on drag end
 * it snaps back, reports the drop to UIEventManager with a cancel flag and restores its
 * background. The Active and Draggable flags gate the drag handlers; Active is also shown visually
 * through grayscale materials in Discolor. myCanvas is only assigned in OnPointerDown, so OnDrag
 * depends on a pointer-down having happened first. The Init overloads set sprite, category, id and
 * one of three count-label modes: plain count, live count refreshed while dragging, or have/need
 * ratio.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;
using Mimenia.SDK.GUI;
using Mimenia.SDK.Entities;
using Mimenia.SDK;

public class DragItemPrefab : ClickableItemPrefab, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    [SerializeField]
    protected Image bg;
    [SerializeField]
    protected Transform myTransform;
    [SerializeField]
    protected Transform dragParentTransform;
    [SerializeField]
    protected Text needLevelText;

    protected bool showCount = false;
    protected bool Active = true;
    public bool Draggable = true;
    protected EntityCategory category;
    public bool isDrug;
    protected Canvas myCanvas;
    Action ActionOnDrag;
    static Color White = Color.white;
    static Color Yellow = new Color(1, 250 / 255f, 68 / 255f, 1f);
    static Color Red = new Color(1, 82 / 255f, 62 / 255f, 1);

    protected override void Awake()
    {
        base.Awake();

        // With no drag parent set in the inspector, the item's own parent is used, so the dragged
        // image leaves this item's hierarchy.
        if (dragParentTransform == null)
            dragParentTransform = myTransform.parent;
    }

    public void ActiveBG(bool key)
    {
        if (bg != null)
            bg.gameObject.SetActive(key);
    }

    public void SetActive(bool _isActive)
    {
        Active = _isActive;
        Discolor(_isActive);
    }

    protected virtual void Discolor(bool key)
    {
        // Unlike ActiveBG, this reads bg with no null check, so bg must be assigned for SetActive
        // and every Init that calls Discolor.
        SpriteToggle spriteToggle = bg.GetComponent<SpriteToggle>();
        if (spriteToggle != null)
        {
            spriteToggle.Active = key;
        }

        if (key)
        {  
            // A null material makes both images fall back to their default material; the inactive
            // state swaps in the shared grayscale material instead.
            image.material = null;
            bg.material = null;
        }
        else
        {
            image.material = Materials.Get(MaterialType.Grayscale);
            bg.material = Materials.Get(MaterialType.Grayscale);
        }
    }

    public virtual void OnBeginDrag(PointerEventData eventData)
    {
        if (Active && Draggable)
        {
            HideHint();
            countText.enabled = false;
            isDrug = true;
            // worldPositionStays is true, so the icon keeps its screen position when reparented,
            // and moving it last makes it draw above its new siblings.
            image.transform.SetParent(dragParentTransform, true);
            image.transform.SetAsLastSibling();

            if (UIEventManager.onReciepeDragStart != null)
            {
                UIEventManager.onReciepeDragStart(myId);
            }
        }
    }

    public virtual void OnDrag(PointerEventData eventData)
    {
        if (Active && Draggable)
        {
            image.transform.SetAsLastSibling();
            Vector2 localPoint;
            // The mouse position is converted into the canvas rect's local space using the canvas
            // camera, then transformed back to world space, placing the image under the cursor;
            // eventData's position is not used here.
            RectTransformUtility.ScreenPointToLocalPointInRectangle(myCanvas.transform as RectTransform, Input.mousePosition, myCanvas.worldCamera, out localPoint);
            image.transform.position = myCanvas.transform.TransformPoint(localPoint);
            // ActionOnDrag is non-null only after the itemCount Init overload, where it refreshes
            // the count text on each drag event; the other Init overloads clear it.
            ActionOnDrag.Execute();
        }
    }

    public virtual void OnEndDrag(PointerEventData eventData)
    {
        if (showCount)
            countText.enabled = true;
        ReceiptDragEnd(eventData);
    }

    protected void ReceiptDragEnd(PointerEventData eventData)
    {
        image.transform.SetParent(myTransform, true);
        image.transform.localPosition = Vector3.zero;
        image.transform.SetAsLastSibling();

        MinIcon();


        // A release within 64 pixels of the press counts as cancelled: press at (100,100) and
        // release at (130,140) is 50 pixels, so cancel is true, while a release at (100,200) is
        // 100 pixels and is not. A null eventData is treated as cancelled and suppresses both
        // events below.
        bool cancel = eventData == null || (eventData.position - eventData.pressPosition).magnitude < 64;
        if (UIEventManager.onReciepeDragEnd != null && eventData != null)
        {
            UIEventManager.onReciepeDragEnd(ItemId, cancel);
        }

        // Runs after onReciepeDragEnd with the same id and cancel flag, so listeners here see the
        // state the first event produced.
        if (UIEventManager.onAfterReciepeDragEnd != null && eventData != null)
        {
            UIEventManager.onAfterReciepeDragEnd(ItemId, cancel);
        }


        UIFeedBase uIFeed = null;
        // The search includes this object and its ancestors; the first feed that is open or
        // closing is used.
        var feeds = GetComponentsInParent<UIFeedBase>();
        foreach (var feed in feeds)
        {
            if (feed.IsOpened || feed.isClosing)
            {
                uIFeed = feed;
                break;
            }
        }
        // The background comes back unless the enclosing feed reports itself collected.
        if (uIFeed == null || !uIFeed.IsCollected)
        {
            ActiveBG(true);
        }
    }

    public override void OnPointerDown(PointerEventData eventData)
    {
        // The canvas is cached here for OnDrag's coordinate conversion.
        myCanvas = UIMainInterface.MainInterface.myCanvas;
        MaximazeIcon();

        if (showHint)
            ShowHint();

        AudioController.Play("tap");
    }

    protected virtual void OnEnable()
    {
        SetStartPosition();
    }

    protected virtual void SetStartPosition()
    {
        image.transform.SetParent(myTransform, true);
        // After a drag the image ends up last among its siblings; here it is put back at index 1.
        image.transform.SetSiblingIndex(1);
        isDrug = false;
        ActiveBG(true);
        MinIcon();
        image.transform.localPosition = Vector3.zero;
    }

    /// <summary>
    /// Clears any live-count drag action, reactivates the item and snaps the image home before the
    /// base class applies id and counts.
    /// </summary>
    public override void Init(int id, int count, int need, bool _showCount = false)
    {
        ActionOnDrag = null;
        Active = true;
        SetStartPosition();
        showCount = _showCount;

        base.Init(id, count, need, _showCount);
    }

    public void Init(Sprite basket, EntityCategory category, bool _showCount = false, bool _active = true, int itemId = -1, bool _showHint = false)
    {
        ActionOnDrag = null;
        myId = itemId;

        Discolor(_active);
        image.transform.localPosition = Vector3.zero;
        image.sprite = basket == null ? image.sprite : basket;

        this.category = category;
        Active = _active;
        showHint = _showHint;
        needLevelText.gameObject.SetActive(!_active);
        if (!_active)
        {
            // A locked recipe shows the recipe's level, which locks it.
            needLevelText.text = "lv" + ((ReceipeItem) this).receipeCraftData.Level;
        }
        showCount = _showCount;
        countText.enabled = _showCount;
        if (_showCount)
        {
            var count = Player.Current.Items.ItemCount(itemId);
            // A farm item with zero in stock whose farm reports all spent shows "1" in the warning
            // colour instead of "0".
            if (this.category == EntityCategory.Farm && count == 0 && EntityFarm.IsAllSpent(itemId))
            {
                countText.text = 1.ToString();
                countText.color = GUIItem.WarningColor;
            }
            else
            {
                countText.text = count.ToString();
            }
        }
    }

    public void Init(Sprite basket, EntityCategory category, int itemCount, int itemId = -1, bool _showCount = false)
    {
        // The captured itemId lets each drag event reread the player's stock, so the label tracks
        // changes made while dragging.
        ActionOnDrag = () =>
        {
            countText.text = Player.Current.Items.ItemCount(itemId).ToString();
        };
        myId = itemId;
        Discolor(true);
        image.transform.localPosition = Vector3.zero;
        image.sprite = basket == null ? image.sprite : basket;

        this.category = category;
        needLevelText.enabled = false;
        Active = true;
        showCount = _showCount;
        countText.text = itemCount.ToString();
        countText.enabled = showCount;
    }

    public void Init(Sprite basket, EntityCategory category, int need, int count, int itemId, bool _showCount = false)
    {
        ActionOnDrag = null;
        myId = itemId;
        Discolor(true);
        image.transform.localPosition = Vector3.zero;
        image.sprite = basket == null ? image.sprite : basket;

        this.category = category;
        needLevelText.enabled = false;
        Active = true;
        // Arguments are swapped so the count comes first: need 5 and count 3 give "3/5" in
        // BadColor, and count 5 gives "5/5" in GoodColor.
        countText.text = string.Format("{1}/{0}", need, count);
        showCount = _showCount;
        countText.enabled = showCount;

		if (count >= need) {
			countText.color = GUIItem.GoodColor;
		} else {
			countText.color = GUIItem.BadColor;
		}
	}

}
