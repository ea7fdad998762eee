/*
 * Drag item that reflects whether the player owns the item. It passes ownership to Discolor, and
 * the ruby image appears only when the owned count is zero.
 */
using Mimenia.SDK;
using Mimenia.SDK.Items;
using Mimenia.SDK.Tutorial;
using UnityEngine;
using UnityEngine.UI;

public class ColorDragItem : DragItemPrefab {
    [SerializeField] Image ruby;

    public override void Init(int id) {
        myId = id;
        image.sprite = ItemDatabase.instance[id].icon;
        Discolor(Player.Current.Items.ItemCount(id) != 0);

        ruby.enabled = Player.Current.Items.ItemCount(id) == 0;
    }

    public override void Init(int id, int count, int need, bool _showCount = true) {
        // Forced active before base.Init, whatever the owned count is.
        Active = true;
        Discolor(Player.Current.Items.ItemCount(id) != 0);
        ruby.enabled = Player.Current.Items.ItemCount(id) == 0;
        base.Init(id, count, need, _showCount);
    }
}
