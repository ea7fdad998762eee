using System.Collections;
using UnityEngine;

/// <summary>
/// Scales an object through a row of keys over a time, then leaves it at the end scale.
/// </summary>
public class TweenScaleMulti : MonoBehaviour
{
    private float duration;
    private Vector3 baseScale;
    private Vector3[] keys;
    private float elapsed;

    /// <summary>
    /// Keys are multiplied by the base scale and spread evenly over the duration.
    /// </summary>
    public static TweenScaleMulti Begin(GameObject _target, float _duration, Vector3 _baseScale, params Vector3[] _keys)
    {
        var tween = _target.GetComponent<TweenScaleMulti>() ?? _target.AddComponent<TweenScaleMulti>();
        tween.duration = _duration;
        tween.baseScale = _baseScale;
        tween.keys = _keys;
        tween.elapsed = 0;
        tween.enabled = true;
        tween.Apply(0);
        return tween;
    }

    void Update()
    {
        elapsed += Time.deltaTime;
        Apply(Mathf.Clamp01(elapsed / duration));
        if (elapsed >= duration) enabled = false;
    }

    void Apply(float _t)
    {
        float pos = _t * (keys.Length - 1);
        int i = Mathf.Min((int)pos, keys.Length - 2);
        Vector3 key = keys.Length == 1 ? keys[0] : Vector3.Lerp(keys[i], keys[i + 1], pos - i);
        transform.localScale = Vector3.Scale(baseScale, key);
    }
}
