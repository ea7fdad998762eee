/*
 * Fill-image progress bar kept in 0..1. Setting value jumps straight there and stops any
 * animation, while SetAnimated runs a single coroutine at a time, starting from the current value.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Mimenia.SDK.GUI
{
    /// <summary>
    /// Progress bar: value from 0 to 1 fills its image.
    /// </summary>
    public class MainSlider : MonoBehaviour
    {
        public Image Fill;

        float current;
        Coroutine routine;

        public float value
        {
            get { return current; }
            set
            {
                if (routine != null)
                    StopCoroutine(routine);
                routine = null;
                Show(value);
            }
        }

        void Show(float _value)
        {
            // Every value is clamped first, so 1.3 shows as 1 and -0.2 as 0.
            current = Mathf.Clamp01(_value);
            if (Fill != null)
                Fill.fillAmount = current;
        }

        /// <summary>
        /// Moves the bar from its value to _target in _time seconds along _easing.
        /// </summary>
        public void SetAnimated(float _target, float _time, Easing.EaseFunction _easing)
        {
            if (routine != null)
                StopCoroutine(routine);
            routine = StartCoroutine(Animate(current, _target, _time, _easing));
        }

        IEnumerator Animate(float _from, float _to, float _time, Easing.EaseFunction _easing)
        {
            for (var t = 0f; t < _time; t += Time.deltaTime)
            {
                // The easing gets elapsed time, start, change and duration. The loop stops once
                // _time is reached and then sets _to exactly, so a _time of 0 or less jumps
                // straight to _to.
                Show(_easing(t, _from, _to - _from, _time));
                yield return null;
            }

            Show(_to);
            routine = null;
        }
    }
}
