/*
 * Clamps an assigned value into 0 to 1 and mirrors it into an Image's fill amount.
 */
using UnityEngine;
using UnityEngine.UI;

public class ExpSlider : MonoBehaviour
{

    public Image fillImage;
    private float fillAmount;

    public float value
    {
        get
        {
            return fillAmount;
        }
        set
        {
            // For example, -0.5 stores 0 and 1.7 stores 1.
            fillAmount = value <= 0 ? 0 : value > 1 ? 1 : value;
            fillImage.fillAmount = fillAmount;
        }
    }
}
