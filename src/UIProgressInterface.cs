/*
 * Counts down either an entity's current job or a free-standing timed wait. While open it
 * refreshes every frame and closes itself when the wait ends. job selects the mode: set means job
 * mode, null means timed mode. Only the timed mode writes the speed-up price and the progress bar.
 */
using System;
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

    [SerializeField] private Button speedUpButton;
    [SerializeField] private Text speedUpPriceText;
    [SerializeField] private Image progressImage;
    private long targetTime;
    private int duration;
    private Action onSpeedUp;
    private Func<int> speedUpPrice;

    protected override void Awake()
    {
        base.Awake();
        speedUpButton.onClick.AddListener(SpeedUp);
    }

    /// <summary>
    /// A paid wait of _duration seconds up to _targetTime; the speed-up button closes the window and
    /// runs _onSpeedUp, which pays the gems _speedUpPrice names.
    /// </summary>
    public void Open(long _targetTime, int _duration, string _title, Action _onSpeedUp, Func<int> _speedUpPrice)
    {
        // Clearing job switches Refresh to timed mode, even if the window last showed an entity's
        // job.
        job = null;
        targetTime = _targetTime;
        duration = _duration;
        onSpeedUp = _onSpeedUp;
        speedUpPrice = _speedUpPrice;
        if (!Open()) return;

        titleText.text = _title;
        Refresh();
    }

    void SpeedUp()
    {
        Close();
        onSpeedUp.Execute();
    }

    public override bool Open(EntityBase _entity)
    {
        job = _entity.GetData<ComponentJobQueueData>();
        // Returns false without opening when the entity has no job queue or no current job; in
        // both cases job keeps whatever was read from the entity.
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
        if (job == null)
        {
            long left = targetTime - Clocks.time;
            // Closes once the target time is reached, so a target already in the past closes the
            // window on its first refresh.
            if (left <= 0)
            {
                Close();
                return;
            }
            timerText.text = Clocks.SecToTime(left);
            speedUpPriceText.text = speedUpPrice().ToString();
            // The fill is the share of time elapsed: a 60-second wait with 15 seconds left gives 1
            // - 15/60 = 0.75. A duration of 0 or less shows a full bar instead of dividing by
            // zero.
            progressImage.fillAmount = duration > 0 ? 1f - (float) left / duration : 1f;
            return;
        }
        var current = job.GetCurrentJob();
        if (current == null)
        {
            Close();
            return;
        }
        timerText.text = Clocks.SecToTime(current.Timer);
    }
}
