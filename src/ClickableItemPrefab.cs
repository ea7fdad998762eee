/*
 * A UI icon for an item or entity, with an optional count label, that opens the item hint window
 * on press. Each Init overload builds on Init(int), which sets the icon from ItemDatabase and
 * hides the count; the other overloads then show or colour the count. Pointer down calls ShowHint
 * only when showHint is set, and the hint opens only for real items.
 */
using Mimenia.SDK.GUI;
using Mimenia.SDK.Items;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Item or entity icon with a count; a press shows the item hint when showHint is set.
/// </summary>
public class ClickableItemPrefab : MonoBehaviour, IPointerDownHandler
{
    public Image image;
    public Text countText;

    public int myId { get; set; }
    public bool isItem { get; set; }
    public bool showHint { get; set; }
    public float index { get; set; }

    public int ItemId
    {
        get { return myId; }
    }

    private static readonly Vector3 maxIconScale = new Vector3(1.2f, 1.2f, 1f);

    protected virtual void Awake()
    {
    }

    /// <summary>
    /// Marks the icon as an item with hints on; the other overloads rely on this and then reveal
    /// the count.
    /// </summary>
    public virtual void Init(int id)
    {
        image.enabled = true;
        image.sprite = ItemDatabase.instance[id].icon;
        countText.gameObject.SetActive(false);
        myId = id;
        isItem = true;
        showHint = true;
    }

    public virtual void Init(int id, string count)
    {
        Init(id);
        countText.gameObject.SetActive(true);
        countText.text = count;
    }

    public virtual void Init(int id, int count, int need, bool _showCount = true)
    {
        Init(id);
        countText.gameObject.SetActive(_showCount);
        // For example, count 3 and need 10 shows "3/10".
        countText.text = count + "/" + need;
    }

    /// <summary>
    /// An icon with no item behind it.
    /// </summary>
    public virtual void Init(Sprite _icon, string _count)
    {
        // Leaves myId and showHint as they were; clearing isItem makes ShowHint do nothing for
        // this icon.
        image.enabled = true;
        image.sprite = _icon;
        // A null count hides the label.
        countText.gameObject.SetActive(_count != null);
        countText.text = _count;
        isItem = false;
    }

    /// <summary>
    /// The item's icon with a coloured count.
    /// </summary>
    public virtual void Init(ItemData _item, Color _color, string _count)
    {
        // Goes through Init(int, string), so the count is always shown.
        Init(_item.id, _count);
        countText.color = _color;
    }

    public void MaximazeIcon()
    {
        // Enlarges only the image, by 1.2 on x and y; MinIcon returns it to scale 1.
        image.transform.localScale = maxIconScale;
    }

    public void MinIcon()
    {
        image.transform.localScale = Vector3.one;
    }

    protected virtual void ShowHint()
    {
        if (isItem)
            GUIManager.Instance.GetWindow<UIItemHInt>().Init(new Item(myId, 0));
    }

    protected virtual void HideHint()
    {
        GUIManager.Instance.GetWindow<UIItemHInt>().Close();
    }

    public virtual void OnPointerDown(PointerEventData eventData)
    {
        if (showHint)
            ShowHint();
    }
}
