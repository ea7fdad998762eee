/*
 * Image fill and "value/max" text for an integer amount against a maximum.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Mimenia.SDK.GUI
{
    /// <summary>
    /// Bar and "value/max" label of a filled amount.
    /// </summary>
    public class UIValueSlider : MonoBehaviour
    {
        [SerializeField] private Image fill;
        [SerializeField] private Text text;

        private int value;
        private int maxValue;

        public int Value
        {
            get { return value; }
            set
            {
                this.value = value;
                // 30 of 120 fills 0.25 and reads "30/120"; a max of 0 or less fills nothing.
                fill.fillAmount = maxValue > 0 ? (float) value / maxValue : 0f;
                text.text = value + "/" + maxValue;
            }
        }

        public void SetWithoutAnimation(int _value, int _max)
        {
            maxValue = _max;
            // The max is set first because the Value setter reads it.
            Value = _value;
        }
    }
}
