/*
 * A resource counter with an icon, a label and an optional slider. It moves its shown number
 * toward a target in a set number of steps and pulses its icon with scale and colour tweeners.
 * SetTargetValue records the target and adds to the pending steps, and each ValueTweenProgress
 * call advances one step. FinalPulseAnimation hooks the colour tween's finish so the icon returns
 * to normal sprite mode and white. IconEnable shows the panel at once or hides it after 5 seconds.
 */
using UnityEngine;
using UnityEngine.UI;
using Mimenia.SDK.GUI;
using System.Collections.Generic;
using Mimenia.SDK;

public class ResourceIndicator : GUIItem
{
    [SerializeField]
    TweenScale iconScaleTweener;
    [SerializeField]
    TweenColor iconColorTweener;
    [SerializeField]
    protected Text label;
    [SerializeField]
    protected UIValueSlider expSlider;
    [SerializeField]
    protected Image icon;
    public Animator panelAnim;
    int value;
    int targetValue;
    int stepsCount;

    public Transform target
    {
        get { return icon.transform; }
    }

    public void IconEnable(bool enable)
    {
        // Coroutines on this component are stopped first, so a new show or hide request replaces
        // earlier timed work.
        StopAllCoroutines();
        if (enable)
        {
            panelAnim.Play("ShowPanel", 0);
        }
        else
        {
            // Hiding is delayed by 5 seconds; showing is immediate.
            this.CallTimeout(() =>
            {
                panelAnim.Play("HidePanel", 0);
            }, 5);
        }
    }

    void Awake()
    {
        iconScaleTweener.method = UITweener.Method.EaseInOut;
        iconScaleTweener.to = new Vector3(1f, 1f, 1f);
        iconScaleTweener.from = new Vector3(1.1f, 1.1f, 1.1f);

        iconColorTweener.method = UITweener.Method.EaseInOut;
    }

    void OnEnable()
    {
        // The tween is played, reset and played again, so it restarts from the 1.1 scale and
        // settles at 1.
        iconScaleTweener.PlayForward();
        iconScaleTweener.ResetToBeginning();
        iconScaleTweener.PlayForward();

        stepsCount = 0;
    }

    public virtual void AnimationStart()
    {
    }

    public virtual void AnimationEnd()
    {
    }

    protected virtual void SetValue(int value)
    {
        this.value = value;
        if (label != null)
            label.text = value.ToString();
    }

    public virtual void SetTargetValue(int targetValue, int stepsCount)
    {
        this.targetValue = targetValue;

        // Steps add up rather than replace: calls with 5 and then 3 leave 8 pending. OnEnable
        // resets the total to 0.
        this.stepsCount += stepsCount;
        if (expSlider != null)
        {
            expSlider.Value = targetValue;
        }
    }

    public virtual void ValueTweenProgress()
    {
        // Each call covers an equal share of the remaining gap: from 10 toward 30 with 4 steps,
        // delta 20 gives step 5 and a value of 15, then 20, 25, and the final step snaps to 30.
        // The int cast truncates any fraction.
        float delta = Mathf.Abs(targetValue - value);
        float step = delta / stepsCount;
        int newValue = (int)(targetValue > value ? value + step : value - step);
        stepsCount--;
        if (stepsCount <= 0)
        {
            newValue = targetValue;
            stepsCount = 0;
        }
        SetValue(newValue);
    }

    public virtual void Pulse()
    {
        iconScaleTweener.duration = 0.1f;
        iconScaleTweener.ResetToBeginning();
        iconScaleTweener.PlayForward();
        // Additive mode with a black-to-white colour tween makes the icon flash. Pulse sets no
        // finish callback, so additive mode stays until ColorTweenerOnFinished runs.
        GUIManager.ToggleSpriteMode(new Image[] { icon }, GUIManager.SpriteMode.Additive);
       
        iconColorTweener.from = Color.black;
        iconColorTweener.to = Color.white;
        iconColorTweener.duration = 0.1f;
        iconColorTweener.ResetToBeginning();
        iconColorTweener.PlayForward();
    }

    public virtual void ColorTweenerOnFinished()
    {
        GUIManager.ToggleSpriteMode(new Image[] { icon }, GUIManager.SpriteMode.Normal);
        iconColorTweener.onFinished = null;
        icon.color = new Color(1, 1, 1, 1);
    }

    public void FinalPulse(float duration)
    {
        FinalPulseAnimation(duration);
    }

    public void FinalPulseAnimation(float duration)
    {
        iconScaleTweener.duration = duration;
        iconScaleTweener.ResetToBeginning();
        iconScaleTweener.PlayForward();

        iconColorTweener.duration = duration;
        // The finish list is replaced, not appended to, and ColorTweenerOnFinished clears it
        // again, so the restore runs once for each final pulse.
        iconColorTweener.onFinished = new List<EventDelegate>()
        {
            new EventDelegate(()=>
            {
                ColorTweenerOnFinished();
            })
        };
        // Starting from the icon's current colour avoids a jump if a pulse is still mid-tween.
        iconColorTweener.from = icon.color;
        iconColorTweener.to = Color.white;
        iconColorTweener.ResetToBeginning();
        iconColorTweener.PlayForward();
    }

    public virtual void FinalPulse()
    {
        FinalPulse(0.2f);
    }
}
