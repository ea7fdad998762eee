using UnityEngine;

/// <summary>
/// Scales an object through four points in equal steps over the duration, then removes itself.
/// </summary>
public class TweenScaleMulti : MonoBehaviour
{
    private Vector3[] points;
    private float duration;
    private float elapsed;

    public static void Begin(GameObject _target, float _duration, Vector3 _from, Vector3 _second, Vector3 _third, Vector3 _to)
    {
        var tween = _target.AddComponent<TweenScaleMulti>();
        tween.points = new[] { _from, _second, _third, _to };
        tween.duration = _duration;
        _target.transform.localScale = _from;
    }

    void Update()
    {
        elapsed += Time.deltaTime;
        float t = Mathf.Clamp01(elapsed / duration) * (points.Length - 1);
        int i = System.Math.Min((int) t, points.Length - 2);
        transform.localScale = Vector3.Lerp(points[i], points[i + 1], t - i);
        if (elapsed >= duration)
            Destroy(this);
    }
}
