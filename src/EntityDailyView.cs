/*
 * Drives the daily reward's character, chest and coin bubble from the owning EntityDaily's events.
 * When a bonus is ready, it shows the bubble and the chest. On collection it holds the item
 * effects, opens the chest and moves the effects onto it. After 3 seconds it plays them and hides
 * the chest, then deactivates the chest 5 seconds later.
 */
using System;
using System.Collections;
using Mimenia.SDK;
using Mimenia.SDK.Entities;
using Mimenia.SDK.Items;
using UnityEngine;
using Item = Mimenia.SDK.Items.Item;

public class EntityDailyView : MonoBehaviour, IEntityView
{
    public Animator Character;
    public Animator Chest;

    EntityDaily owner;
    bool isHiding;

    public void Init(EntityBase _base, EntityData _data)
    {
        // Any other entity type leaves the view idle, and OnDestroy then has nothing to
        // unsubscribe.
        owner = _base as EntityDaily;
        if (owner == null)
            return;

        owner.OnReady += OnReady;
        owner.OnBeforeCollected += OnBeforeCollected;
        owner.OnCollected += OnCollected;

        if (Chest != null)
        {
            Chest.gameObject.SetActive(false);
        }
    }

    void OnDestroy()
    {
        if (owner == null)
            return;

        owner.OnReady -= OnReady;
        owner.OnBeforeCollected -= OnBeforeCollected;
        owner.OnCollected -= OnCollected;
        owner = null;
    }

    void OnReady()
	{
        // A bonus can become ready again while the chest is still hiding. Stopping coroutines and
        // deactivating the chest cuts that short before it is shown again.
        if (isHiding)
		{
			StopAllCoroutines();
			if (Chest!=null)
                Chest.gameObject.SetActive(false);
		}
        Item bonus = owner.BonusList[owner.BonusPosition];
        Bubbles.ShowCustom(owner.BubbleNode, "coin", new Bubble[]{
                Bubbles.BDrop(bonus.Data.icon, null)
            });
        
        if (Chest != null)
		{
            Chest.gameObject.SetActive(true);
		}
    }

    void OnBeforeCollected()
    {
        Bubbles.Hide(owner.BubbleNode, "coin");
        if (Chest != null)
        {
            // Effects are held back only when there is a chest, so they can play from it.
            owner.Player.Items.EffectDelayBegin();
        }
    }

    void OnCollected()
    {
        if (Character != null)
            Character.Play("happy");

        PlayerItems.EffectStack effects = owner.Player.Items.EffectDelayEnd();

        if (Chest != null)
        {
            Chest.SetTrigger("Open");
            
            //подмена гейм-объектов именно сундука
            foreach (var stack in effects.Stack)
            {
                // Effects will play from the chest rather than from the entity's own object.
                stack.Object = Chest.gameObject;
            }
            
            this.CallTimeout(() =>
                {
                    HideChest(effects);
                }, 3f
            );

        }
    }

    void HideChest(PlayerItems.EffectStack _effects)
    {
        owner.Player.Items.EffectDelayExecute(_effects);
        Chest.SetTrigger("Hide");
        isHiding = true;
        this.CallTimeout(HideChest, 5f);
    }

    public void HideChest()
    {
        if (Chest != null)
        {
            Chest.gameObject.SetActive(false);
        }
        isHiding = false;
    }
}
