/*
 * A repairable map object that stays semi-transparent until it is repaired, showing a "ready" or
 * "off" animation in the meantime. Once it is repaired, it shows a bubble with the configured item
 * icon whenever the roulette window has a free spin, and the next roll hides that bubble.
 * Level-ups re-check the unrepaired look. The first confirm makes the object opaque with the "on"
 * animation. Destroy detaches all three event handlers.
 */
using System.Collections;
using Mimenia.SDK;
using Mimenia.SDK.Entities;
using Mimenia.SDK.GUI;
using Mimenia.SDK.Items;
using UnityEngine;

public class EntityAdministration : EntityRepairable
{
    [Id(typeof(ItemDatabase))]
    [SerializeField]
    private int notifyItemId;

    protected ComponentMapObjectData map;
    protected ComponentAnimatorData anim;

    protected override void Init()
    {
        base.Init();

        map = GetData<ComponentMapObjectData>();
        anim = GetData<ComponentAnimatorData>();

        map.IsDraggable = false;
        OnConfirm += EntityHouse_OnConfirm;

        Player.OnLevelUp += Player_OnLevelUp;
    }

    protected override void CompleteRepairing()
    {
        base.CompleteRepairing();

        // The bubble check runs as a coroutine on the view object and waits two seconds after
        // repairing before it looks at the roulette.
        ViewObject.StartCoroutine(TryShowBubble(2));
    }

    private IEnumerator TryShowBubble(float cooldown)
    {
        yield return new WaitForSeconds(cooldown);

        if (GUIManager.Instance.GetWindow<UIRoulette>().isFree)
        {
            var ibubble = Bubbles.BIcon(ItemDatabase.instance[notifyItemId].icon, null);
            Bubbles.ShowCustom(BubbleNode, "casino", ibubble);
            // Each shown bubble adds one handler, and that handler removes itself after the next
            // roll.
            UIRoulette.OnRolled += UIRoulette_OnRolled;
        }
    }

    private void UIRoulette_OnRolled()
    {
        Bubbles.Hide(BubbleNode);
        UIRoulette.OnRolled -= UIRoulette_OnRolled;
    }

    private void Player_OnLevelUp(Player player)
    {
        RefreshView();
    }

    protected override void OnViewEnable()
    {
        base.OnViewEnable();
        RefreshView();

        if (IsRepaired) ViewObject.StartCoroutine(TryShowBubble(1));
    }

    private void RefreshView()
    {
        if (!isRepaired)
        {
            SetVisibility(0.6f);
            // "ready" needs the repair's level to be reached: a level 5 repair shows "ready" at
            // player level 5 or above. It shows "off" below that level or when there is no repair
            // info.
            anim.SwitchToState(RepairInfo != null && RepairInfo.Level <= Player.level ? "ready" : "off");
        }
    }

    private void EntityHouse_OnConfirm(bool obj)
    {
        SetVisibility(1);
        anim.SwitchToState("on");

        // Unsubscribing here means only the first confirm changes opacity and animation.
        OnConfirm -= EntityHouse_OnConfirm;
    }

    public override void Destroy(bool _isClearing = false, bool _removeViewObject = true)
    {
        base.Destroy(_isClearing, _removeViewObject);

        OnConfirm -= EntityHouse_OnConfirm;
        UIRoulette.OnRolled -= UIRoulette_OnRolled;
        Player.OnLevelUp -= Player_OnLevelUp;
    }

    private void SetVisibility(float opacity)
    {
        // Without a view there are no sprites to tint.
        if (ViewObject == null) return;

        foreach (SpriteRenderer r in ViewObject.GetComponentsInChildren<SpriteRenderer>())
        {
            r.color = new Color(1, 1, 1, opacity);
        }
    }
}
