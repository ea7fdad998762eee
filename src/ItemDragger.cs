/*
 * Shows an item icon that follows the pointer over the main canvas during a drag. Init places it
 * at the pointer, creates a one-piece Item and sets its icon, then starts a per-frame coroutine.
 * When the left mouse button is no longer held, the coroutine ends the drag through OnPointerUp,
 * which hides the icon and raises OnDragEnd.
 */
using System.Collections;
using Mimenia.SDK;
using Mimenia.SDK.Items;
using UnityEngine;
using UnityEngine.EventSystems;


public class ItemDragger : MonoBehaviour
{
    public Item Item { get; set; }
    public bool IsDrag { get; set; }
    protected Canvas myCanvas;

    public System.Action<PointerEventData> OnDragEnd;
    
    protected void Awake()
    {
        // UIMainInterface.MainInterface must already be set when this Awake runs.
        myCanvas = UIMainInterface.MainInterface.myCanvas;
    }
    
    public void Init(int itemId, PointerEventData pointerEventData)
    {
        gameObject.SetActive(true);
        Vector3 worldPoint;
        RectTransformUtility.ScreenPointToWorldPointInRectangle(myCanvas.transform as RectTransform, Input.mousePosition, myCanvas.worldCamera, out worldPoint);
        transform.position = worldPoint;
        Item = new Item(itemId, 1);
        var image = gameObject.GetComponent<UnityEngine.UI.Image>();
        image.sprite = Item.Data.icon;
        image.transform.localScale = Vector3.one;
        IsDrag = true;
        StartCoroutine(OnDrag(pointerEventData));
    }

    public virtual IEnumerator OnDrag(PointerEventData eventData)
    { 
        while (IsDrag)
        {
            yield return null;
            // Keeps the icon drawn above its siblings each frame.
            transform.SetAsLastSibling();

            Vector2 pos;

            RectTransformUtility.ScreenPointToLocalPointInRectangle(myCanvas.transform as RectTransform, Input.mousePosition, myCanvas.worldCamera, out pos);
            transform.position = myCanvas.transform.TransformPoint(pos);
            // Releasing the button ends the drag even without a pointer-up event.
            if (!Input.GetMouseButton(0))
                OnPointerUp(eventData);
        }

    }
    public void OnPointerUp(PointerEventData eventData)
    {
        // Makes repeated calls harmless, so OnDragEnd is raised once per drag.
        if (!IsDrag)
            return;
        IsDrag = false;
        gameObject.SetActive(false);
        
        if(OnDragEnd != null)
            OnDragEnd(eventData);

    }
}
