// Stand-in for NGUI's UITweener: plays a value from 'from' to 'to' over duration seconds while enabled, then calls onFinished.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public enum Method
    {
        Linear,
        EaseIn,
        EaseOut,
        EaseInOut
    }

    public float duration = 1f;
    public Method method = Method.Linear;
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    private float m_Factor;
    private float m_Direction = 1f;

    public void PlayForward()
    {
        m_Direction = 1f;
        enabled = true;
    }

    public void ResetToBeginning()
    {
        m_Factor = m_Direction > 0f ? 0f : 1f;
        Sample(m_Factor);
    }

    /// <summary>
    /// Plays once only, with no delay and no animation curve; NGUI's UITweener also has Loop and
    /// PingPong styles, a start delay and a curve.
    /// </summary>
    private void Update()
    {
        m_Factor = Mathf.Clamp01(m_Factor + m_Direction * (duration > 0f ? Time.deltaTime / duration : 1f));
        Sample(m_Factor);
        if (m_Factor > 0f && m_Factor < 1f) return;
        enabled = false;
        EventDelegate.Execute(onFinished);
    }

    private void Sample(float factor)
    {
        float val = factor;
        switch (method)
        {
            case Method.EaseIn:
                val = 1f - Mathf.Sin(0.5f * Mathf.PI * (1f - val));
                break;
            case Method.EaseOut:
                val = Mathf.Sin(0.5f * Mathf.PI * val);
                break;
            case Method.EaseInOut:
                val = val - Mathf.Sin(val * 2f * Mathf.PI) / (2f * Mathf.PI);
                break;
        }
        OnUpdate(val);
    }

    /// <summary>Applies the eased factor to the tweened value.</summary>
    protected abstract void OnUpdate(float factor);
}
