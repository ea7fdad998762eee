using System.Collections.Generic;
using Mimenia.SDK;
using Mimenia.SDK.Entities;
using Mimenia.SDK.GUI;
using Mimenia.SDK.Items;
using UnityEngine;

/// <summary>
/// Window of items to drag onto the map: recipes onto producers and the harvest tool onto what is
/// ready. While a drag runs, each frame the pointer moves, the object under it goes to DragHandle.
/// </summary>
public class UIFeedBase : WindowBase
{
    [SerializeField] protected GameObject panel;
    [SerializeField] protected GUIList RecieptItems;
    [SerializeField] protected ReceipeItem harvestItem;
    [SerializeField] protected TaskPanel taskPanel;

    public EntityBase target { get; set; }
    public EntityBase[] targets { get; set; }
    protected ComponentJobQueueData targetJob;

    public bool IsDragging { get; set; }
    public bool IsCollected { get; set; }
    public bool isClosing { get; set; }
    public int lastZoom { get; set; } = -1;

    private int dragId;
    private bool queueAdding;
    private Vector3 lastPointer;

    #region Open and close

    public override bool Open(EntityBase _entity)
    {
        target = _entity;
        targetJob = _entity.GetData<ComponentJobQueueData>();
        SetTargets(_entity);
        if (targets == null || !base.Open(_entity)) return false;

        var info = new FeedUIResult();
        info.Receipes = targetJob != null ? targetJob.Settings.RecipeList : new List<ItemCraftData>();
        SetUIInfo(ref info);
        InitReciept(info.Receipes);

        harvestItem.gameObject.SetActive(info.HarvestSprite != null);
        if (info.HarvestSprite != null) harvestItem.Init(info.HarvestSprite, target, null, true, -1);

        if (taskPanel != null && targetJob != null)
        {
            taskPanel.Open();
            taskPanel.Init(targetJob);
        }
        ShowPanel();
        return true;
    }

    public override void OnOpen()
    {
        isClosing = false;
        IsCollected = false;
        UIEventManager.onReciepeDragStart += ReciepeDragStart;
        UIEventManager.onReciepeDragEnd += ReciepeDragEnd;
    }

    public override void OnClose()
    {
        isClosing = true;
        IsDragging = false;
        UIEventManager.onReciepeDragStart -= ReciepeDragStart;
        UIEventManager.onReciepeDragEnd -= ReciepeDragEnd;
        // The queue shown for a recipe that couldn't be paid stays after the drag closes the window.
        if (taskPanel != null && !queueAdding) taskPanel.Close();
        queueAdding = false;
        targets = null;
    }

    #endregion

    #region Panel

    public void ShowPanel()
    {
        panel.SetActive(true);
    }

    public void HidePanelAndItems()
    {
        panel.SetActive(false);
    }

    protected virtual void SetTargets(EntityBase _entity)
    {
        targets = new EntityBase[] { _entity };
    }

    protected virtual void SetUIInfo(ref FeedUIResult _info)
    {
    }

    protected virtual void InitReciept(List<ItemCraftData> _reciept)
    {
        RecieptItems.Clear(0);
        for (int i = 0; i < _reciept.Count; i++)
        {
            var item = RecieptItems.getElement(i, true, true).GetComponent<ReceipeItem>();
            // A recipe above the player's level is shown locked.
            item.Init(_reciept[i].Item.Data.icon, target, _reciept[i], _reciept[i].Level <= target.Player.level, _reciept[i].Item.id, true);
        }
    }

    /// <summary>
    /// The entity's own sowing icon, or null when its settings give none.
    /// </summary>
    protected Sprite GetSawingIcon(EntityBase target)
    {
        var job = target.GetData<ComponentJobQueueData>();
        return job != null ? job.Settings.CustomCollector : null;
    }

    /// <summary>
    /// Shows the entity's queue, whose buy cell adds a slot, when a recipe can't be queued.
    /// </summary>
    public void StartQueueAdd(EntityBase _entity, Sprite _icon)
    {
        if (taskPanel == null) return;
        queueAdding = true;
        taskPanel.Open();
        taskPanel.Init(_entity.GetData<ComponentJobQueueData>());
    }

    #endregion

    #region Drag

    protected virtual void ReciepeDragStart(int _reciepeId)
    {
        IsDragging = true;
        dragId = _reciepeId;
        lastPointer = Input.mousePosition;
    }

    protected virtual void ReciepeDragEnd(int _receipeId, bool _isCanceled)
    {
        IsDragging = false;
    }

    protected virtual bool DragHandle(GameObject _object, int _reciepeId)
    {
        return false;
    }

    protected virtual void Update()
    {
        if (!IsDragging || Input.mousePosition == lastPointer) return;
        lastPointer = Input.mousePosition;

        RaycastHit hit;
        if (Physics.Raycast(Camera.main.ScreenPointToRay(lastPointer), out hit))
        {
            // The tool (a non-positive id) that reached something counts as collected.
            if (DragHandle(hit.collider.gameObject, dragId) && dragId <= 0) IsCollected = true;
        }
    }

    #endregion
}
