using UnityEngine;

/// <summary>
/// Shows the child object of the current mode and hides the others.
/// </summary>
public class EntityModeSwitcher : MonoBehaviour
{
    [SerializeField] private GameObject[] modes;

    private int mode;

    public int Mode
    {
        get { return mode; }
        set
        {
            mode = value;
            for (int i = 0; i < modes.Length; i++)
                modes[i].SetActive(i == mode);
        }
    }
}
