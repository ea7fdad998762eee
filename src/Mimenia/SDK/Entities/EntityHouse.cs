/*
 * Extends the repairable producer into a house that, once repaired, keeps its production job
 * running. It starts a new job whenever drops are claimed, and on Start when idle. Until a repair
 * starts, the view is drawn at 60% opacity and animated "ready" or "off", depending on whether the
 * player has reached the recipe level; this is refreshed on view enable and on level-up.
 * Confirming a repair restores full opacity and the "on" state.
 */
using UnityEngine;

namespace Mimenia.SDK.Entities
{
    [RequireComponent(typeof(ComponentMapObject))]
    public class EntityHouse : EntityRepairableProducer
    {

        public EntityHouse() {}

        protected override void Init()
        {
            base.Init();

            if (isRepaired)
            {
                // Covers a house that was already repaired when Init ran; a house repaired later
                // subscribes in EntityHouse_OnRepaired instead.
                jobs.OnDropsClaimed += (ComponentJobQueueData _data) => {
                    StartJob();
                };
            }

            map.IsDraggable = false;

            anim = GetData<ComponentAnimatorData>();
            OnRepaired += EntityHouse_OnRepaired;
            OnConfirm += EntityHouse_OnConfirm;
            Player.OnLevelUp += Player_OnLevelUp;

        }

        private void Player_OnLevelUp(Player player)
        {
            RefreshView();
        }

        protected override void OnViewEnable()
        {
            base.OnViewEnable();
            RefreshView();
        }

        private void RefreshView()
        {
            if (!isRepaired && !IsRepairing)
            {
                SetVisibility(0.6f);
                // "ready" only when a recipe exists and its level is at most the player's level.
                anim.SwitchToState(RepairInfo != null && RepairInfo.Level <= Player.level ? "ready" : "off");
            }
        }

        private void EntityHouse_OnConfirm(bool obj)
        {
            // visibility
            SetVisibility(1f);
            anim.SwitchToState("on");
            // One-shot handler that unsubscribes itself after the first confirmation.
            OnConfirm -= EntityHouse_OnConfirm;
        }

        private void EntityHouse_OnRepaired(EntityDatabase.IUnlockable _unlockable)
        {
            if (isRepaired)
            {
                jobs.OnDropsClaimed += (ComponentJobQueueData _data) => {
                    StartJob();
                };
                // A pending drop is left for the player; the OnDropsClaimed subscription starts
                // the next job once it is claimed.
                if (!jobs.GotDrop())
                {
                    StartJob();
                }
                // IsRepaired raises OnRepaired on every true assignment, so unsubscribing prevents
                // a second OnDropsClaimed subscription.
                OnRepaired -= EntityHouse_OnRepaired;
            }
        }

        public override void Start()
        {
            base.Start();

            if (isRepaired && !Job.GotDrop() && !Job.GotJob())
            {
                StartJob();
            }
        }

        public override bool StartJob()
        {
            ItemCraftData recipe = null;

            // Uses the second recipe when there is more than one and passes null otherwise. This
            // skips index 0, which the base class falls back to as the repair recipe.
            if (jobs.Settings.RecipeList.Count > 1)
            {
                recipe = jobs.Settings.RecipeList[1];
            }

            return StartJob(recipe);
        }

        public override void Destroy(bool _isClearing = false, bool _removeViewObject = true)
        {
            base.Destroy(_isClearing, _removeViewObject);
            OnRepaired -= EntityHouse_OnRepaired;
            OnConfirm -= EntityHouse_OnConfirm;
            // Player.OnLevelUp is static, so without this a destroyed house would keep receiving
            // level-ups.
            Player.OnLevelUp -= Player_OnLevelUp;
        }

        private void SetVisibility(float opacity)
        {
            if (ViewObject == null) return;
            var renderers = ViewObject.GetComponentsInChildren<SpriteRenderer>();
            foreach (var rend in renderers)
            {
                // Sets a white tint with the given alpha on every child sprite, replacing any
                // existing tint.
                rend.color = new Color(1f, 1f, 1f, opacity);
            }
        }
    }

}
