/*
 * Fills a clickable icon slot from the item or the entity database with hints on. Only the Init
 * overload shows a count.
 */
using UnityEngine.UI;

public class NewItemsPrefab : ClickableItemPrefab
{
    public void InitItem(int id)
    {
        image.enabled = true;
        countText.gameObject.SetActive(false);
        image.sprite = ItemDatabase.instance[id].icon;
        myId = id;
        isItem = true;
        showHint = true;
    }

    public void InitEntity(int id)
    {
        image.enabled = true;
        countText.gameObject.SetActive(false);
        image.sprite = EntityDatabase.instance[id].icon;
        myId = id;
        isItem = false;
        showHint = true;
    }

    public void Init(int id, int count)
    {
        image.enabled = true;
        image.sprite = EntityDatabase.instance[id].icon;
        countText.gameObject.SetActive(true);
        // A count of 3 shows as +3. The icon comes from EntityDatabase, so isItem is false.
        countText.text = "+" + count;
        myId = id;
        isItem = false;
        showHint = true;
    }
}
