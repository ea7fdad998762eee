using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A language button of the settings: its label and the mark of the chosen language.
/// </summary>
public class LanguageToggleButton : MonoBehaviour
{
    [SerializeField] private Text label;
    [SerializeField] private GameObject mark;

    public void Init(string _label)
    {
        label.text = _label;
    }

    public void SetActive(bool _active)
    {
        mark.SetActive(_active);
    }
}
