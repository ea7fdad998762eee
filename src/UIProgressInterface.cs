using Mimenia.SDK;
using Mimenia.SDK.Entities;
using Mimenia.SDK.GUI;
using Mimenia.SDK.Tools;
using Mimenia.SDK.Items;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows how long the entity's current job still runs; closes itself when the job is done.
/// </summary>
public class UIProgressInterface : WindowBase
{
    [SerializeField] protected Text titleText;
    [SerializeField] protected Text timerText;
    [SerializeField] protected Image icon;

    private ComponentJobQueueData job;

    public override bool Open(EntityBase _entity)
    {
        job = _entity.GetData<ComponentJobQueueData>();
        if (job == null || job.GetCurrentJob() == null || !base.Open(_entity)) return false;

        titleText.text = _entity.EntityData.name.Localize();
        icon.sprite = job.GetCurrentJob().AsItem.icon;
        Refresh();
        return true;
    }

    void Update()
    {
        if (IsOpened) Refresh();
    }

    void Refresh()
    {
        var current = job.GetCurrentJob();
        if (current == null)
        {
            Close();
            return;
        }
        timerText.text = Clocks.SecToTime(current.Timer);
    }
}
