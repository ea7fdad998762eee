/*
 * Holds references to a dialog button's Button, Image and Text.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIDialogButton : MonoBehaviour
{
    public Button Button;
    public Image Image;
    public Text Text;
}
