/*
 * Clearing window for a clearable entity. Starting a drag begins a clearing session and hides the
 * panel. Each frame of dragging wears down the item under the cursor. Ending the drag shows the
 * panel and judges the session, and a successful clear closes the window.
 */
using Mimenia.SDK.Entities;
using UnityEngine;

public class UIClearableObject : UIFeedBase
{
    protected override void SetTargets(EntityBase _entity)
    {
        EntityClearable clear = _entity as EntityClearable;

        if (clear != null)
        {
            targets = new EntityBase[] { clear };
            // Removed in OnClose, so the handler lives only while the window is open.
            clear.OnClearEnd += OnCleared;
        }
        else
        {
			targets = null;
        }
    }

    public override void OnClose()
    {
        base.OnClose();

        EntityClearable clear = target as EntityClearable;
        if (clear != null)
        {
            clear.OnClearEnd -= OnCleared;
        }
    }

	void OnCleared(bool _b)
	{
        if (_b)
        {
            // Target is cleared after Close, so OnClose still finds the entity and unsubscribes.
            this.Close();
            target = null;
        }
	}

    protected override void ReciepeDragStart(int _reciepeId)
    {
        base.ReciepeDragStart(_reciepeId);
        EntityClearable trg = (EntityClearable)target;
        trg.ClearingBegin();

        HidePanelAndItems();
    }

    protected override void ReciepeDragEnd(int _receipeId, bool _isCanceled)
    {
        base.ReciepeDragEnd(_receipeId, _isCanceled);

        ShowPanel();

        EntityClearable trg = (EntityClearable)target;
        // Null when the session already succeeded during the drag, since OnCleared clears target
        // then.
        if (trg != null)
		    trg.ClearingEnd();
    }

    protected override bool DragHandle(GameObject _mouseObject, int _reciepeId)
    {
        ClearableObjectItem item = _mouseObject.GetComponent<ClearableObjectItem>();
        // Items already at ClearingEnd or Cleared are skipped.
        if (item != null && item.State < ClearableObjectItem.ClearState.ClearingEnd)
        {
            //проверка на то, издех ли этот объект
            if (target != item.Owner.Owner)
            {
                return false;
            }

            // With DamagePerSecond 1 and Life 1, about one second of dragging over an item brings
            // it to ClearingEnd.
            item.Life -= item.DamagePerSecond * Time.deltaTime;
            item.State = item.Life <= 0 ? ClearableObjectItem.ClearState.ClearingEnd : ClearableObjectItem.ClearState.Clearing;
            
            return true;
        }

        return false;
    }

    protected override void SetUIInfo(ref FeedUIResult _info)
    {
        _info.HarvestSprite = targetJob.Settings.CollectorImage;
        ShowPanel();
    }
}
