/*
 * Easing curves for animation. Each function maps elapsed time t in 0..d to a value that starts at
 * b and ends at b plus c, and the delegate type lets callers pass any of them.
 */
using UnityEngine;

/// <summary>
/// Robert Penner's easing equations: t is the elapsed time, b the start value, c the change and d
/// the duration.
/// </summary>
public static class Easing
{
    public delegate float EaseFunction(float t, float b, float c, float d);

    public static float linear(float t, float b, float c, float d)
    {
        // For example, t 1, b 0, c 10 and d 4 gives 2.5.
        return c * t / d + b;
    }

    public static float easeInOutSine(float t, float b, float c, float d)
    {
        // At t 0 the cosine is 1, giving b; at t d it is -1, giving b+c; at half the duration the
        // result is b + c/2.
        return -c / 2f * (Mathf.Cos(Mathf.PI * t / d) - 1f) + b;
    }

    public static float easeOutBounce(float t, float b, float c, float d)
    {
        // t is normalised to 0..1 in place and one of four parabolic segments is chosen. At t
        // equal to d the last segment yields c*(0.015625+0.984375) plus b, which is exactly b+c.
        if ((t /= d) < 1f / 2.75f)
            return c * (7.5625f * t * t) + b;
        if (t < 2f / 2.75f)
            return c * (7.5625f * (t -= 1.5f / 2.75f) * t + .75f) + b;
        if (t < 2.5f / 2.75f)
            return c * (7.5625f * (t -= 2.25f / 2.75f) * t + .9375f) + b;
        return c * (7.5625f * (t -= 2.625f / 2.75f) * t + .984375f) + b;
    }

    public static float easeInOutElastic(float t, float b, float c, float d)
    {
        if (t == 0) return b;
        // t is rescaled to 0..2; the first half (t < 1) and the second half use mirrored, decaying
        // sines.
        if ((t /= d / 2f) == 2) return b + c;
        var p = d * (.3f * 1.5f);
        var s = p / 4f;
        if (t < 1)
            return -.5f * (c * Mathf.Pow(2, 10 * (t -= 1)) * Mathf.Sin((t * d - s) * (2 * Mathf.PI) / p)) + b;
        return c * Mathf.Pow(2, -10 * (t -= 1)) * Mathf.Sin((t * d - s) * (2 * Mathf.PI) / p) * .5f + c + b;
    }
}
