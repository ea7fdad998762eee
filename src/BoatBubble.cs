/*
 * Shows an item's icon and an "owned/needed" count, tinted and animated by whether the current
 * player has enough, and runs a callback when tapped. Init stores the item and callback, then does
 * a first refresh. The parameterless Init reads the player's count. A static global item-update
 * event triggers that refresh again whenever the tracked item id changes. Enable, disable and Init
 * each re-bind that event, removing before adding so the handler is never attached twice.
 */
using System;
using Mimenia.SDK;
using Mimenia.SDK.Items;
using Mimenia.SDK.Plugins;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class BoatBubble : GUIItem, IClickable
{
    public Text CountText;
    public SpriteRenderer ItemImage;
    public Animation MyAnimation;

    public bool Active
    {
        set
        {
            gameObject.SetActive(value);
        }
    }

    private bool enough;
    private Item myItem;
    private Action onTap;

    /// <summary>
    /// Returns before touching anything when the active player is not the current one, so the
    /// bubble keeps its previous state and visibility.
    /// </summary>
    public void Init(Item _item, Action _onTap)
    {
        if (!Player.Active.IsCurrent())
        {
            return;
        }

        Active = true;
        myItem = _item;
        onTap = _onTap;

        PlayerItems.ItemsUpdatedEventGlobal -= PlayerItemsOnItemsUpdatedEventGlobal;
        PlayerItems.ItemsUpdatedEventGlobal += PlayerItemsOnItemsUpdatedEventGlobal;

        Init();
    }

    private void Init()
    {
        ItemImage.sprite = myItem.Data.icon;
        
        // Example: need 3, owned 2 gives enough false, text "2/3" in BadColor and the
        // "ClickIcoStop" clip; owned 5 gives "5/3" in GoodColor and "ClickIcoAnim".
        var need = myItem.Count;
        var current = Player.Current.Items.ItemCount(myItem.id);
        enough = need <= current;

        CountText.color = enough ? GoodColor : BadColor;
        CountText.text = current + "/" + need;
        MyAnimation.Play(enough ? "ClickIcoAnim" : "ClickIcoStop");
    }

    private void PlayerItemsOnItemsUpdatedEventGlobal(Player player, int pId, int pCount, StatisticTag pStatisticTag)
    {
        // Unity's overloaded equality reports a destroyed component as null while the static event
        // still holds this delegate, so the handler unhooks itself.
        if (this == null)
        {
            Debug.LogError("Event called from destroyed object...");
            PlayerItems.ItemsUpdatedEventGlobal -= PlayerItemsOnItemsUpdatedEventGlobal;
            return;
        }

        // Ignores updates while hidden, before Init has set an item, or for other item ids.
        if (!gameObject.activeSelf || myItem == null || myItem.id != pId)
        {
            return;
        }

        Init();
    }

    private void OnEnable()
    {
        // Restores the clip for the last computed state; before any Init, enough is false, so the
        // stop clip plays.
        MyAnimation.Play(enough ? "ClickIcoAnim" : "ClickIcoStop");
        if (!Player.Active.IsCurrent())
        {
            return;
        }

        PlayerItems.ItemsUpdatedEventGlobal -= PlayerItemsOnItemsUpdatedEventGlobal;
        PlayerItems.ItemsUpdatedEventGlobal += PlayerItemsOnItemsUpdatedEventGlobal;
    }

    private void OnDisable()
    {
        PlayerItems.ItemsUpdatedEventGlobal -= PlayerItemsOnItemsUpdatedEventGlobal;
    }

    public void OnTap()
    {
        onTap.Execute();
    }
}
