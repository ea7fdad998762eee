/*
 * Feed panel for sowing and harvesting. While a recipe or basket is dragged, DragHandle checks the
 * object under the pointer, and an entity of the target's category either gets a paid job added or
 * has its finished drop collected. The static OnDrag and OnDragEnd events let other code follow
 * the drag, and ending it restores the camera zoom and closes the panel.
 */
using System;
using System.Collections.Generic;
using Mimenia.SDK;
using Mimenia.SDK.Entities;
using Mimenia.SDK.GUI;
using Mimenia.SDK.Items;
using UnityEngine;

public class SowOrHarwestInterface : UIFeedBase {
    public static event Action<EntityView> OnDrag;
    public static event Action OnDragEnd;

   
    protected override void SetUIInfo(ref FeedUIResult _info) {
        _info.HarvestSprite = targetJob.Settings.CollectorImage;
    }

    protected override void ReciepeDragEnd(int _receipeId, bool _isCanceled) {
        IsDragging = false;
        // A negative lastZoom means there is no zoom to restore; resetting it to -1 prevents a
        // second restore.
        if (lastZoom >= 0) {
            GameCamera.instance.Zoom(lastZoom, false);
            lastZoom = -1;
        }

        OnDragEnd.Execute();
        Close();
    }

    protected override bool DragHandle(GameObject _object, int _reciepeId) {
        if (target == null) {
            Debug.LogError($"Target not found in {GetType().Name}");
            // Without a target it unsubscribes from the drag events, so later drags stop reaching
            // this panel.
            UIEventManager.onReciepeDragStart -= ReciepeDragStart;
            UIEventManager.onReciepeDragEnd -= ReciepeDragEnd;
            return false;
        }

        EntityView ev = _object.GetComponent<EntityView>();
        if (ev != null && ev.Entity != null) {
            if (target.EntityData.Category == ev.Entity.EntityData.Category) {
                OnDrag.Execute(ev);
                OnRecieptEnter(_reciepeId, ev.Entity);
                return true;
            }

            // An entity of another category hides the panel and its items, and the method returns
            // false.
            HidePanelAndItems();
        }

        return false;
    }

    void OnRecieptEnter(int id, EntityBase entity) {
        // Positive ids are recipes; 0 or less, such as the basket's -1, means collecting the drop.
        if (id > 0) {
            var data = entity.GetData<ComponentJobQueueData>();
            var queue = data.GetJobs();
            if (entity.EntityData == target.EntityData) {
                // Allows one job more than the queue slots, and none while a finished drop is
                // waiting.
                if (queue == null || queue.Count < data.GetQueueSlots() + 1) {
                    if (!data.GotDrop()) {
                        var recipe = data.Settings.GetRecipe(id);
                        if (recipe != null) {
                            // Without enough components it calls StartQueueAdd with the first
                            // component's icon instead of paying.
                            if (!Player.Current.Items.CanRemoveItems(recipe.Components)) {
                                StartQueueAdd(entity,
                                    recipe.Components.First(default(Item)).Data.icon);
                            }
                            else {
                                // The job is added only in the success callback of Payment.Pay.
                                Payment.Pay(
                                    recipe.Components,
                                    Mimenia.SDK.Plugins.StatisticTag.Frame,
                                    () => { AddJob(recipe.Item.id, entity); }, null,
                                    entity.ViewGameObject);
                            }
                        }
                        else {
                            Debug.LogError("Can't find recipe for item with it " + id);
                        }
                    }
                }
            }
        }
        else {
            OnBasketEnter(entity);
        }
    }

    void OnBasketEnter(EntityBase entity) {
        var jobData = entity.GetData<ComponentJobQueueData>();
        if (!jobData.GotDrop()) return;
        // When ClaimDropAll returns false, the drop items are copied into a list and shown in the
        // storage extension window.
        if (!jobData.ClaimDropAll()) {
            List<Item> dropItems = new List<Item>(jobData.GetDrop().Length);
            foreach (var dropItem in jobData.GetDrop()) {
                dropItems.Add(dropItem);
            }

            UIExtendStorageInterface.Show(dropItems);
        }
    }

    void AddJob(int id, EntityBase entity) {
        entity.GetData<ComponentJobQueueData>().AddJob(ItemDatabase.instance[id]);
    }
}
