/*
 * A window that shows a given text; Show sets the text before Open, so the window appears already
 * filled.
 */
using Mimenia.SDK.GUI;
using UnityEngine;
using UnityEngine.UI;

namespace Mimenia.SDK.Tools
{
    /// <summary>
    /// Shows the build's information.
    /// </summary>
    public class UISystemInfo : WindowBase
    {
        [SerializeField] private Text infoText;

        public void Show(string _info)
        {
            infoText.text = _info;
            Open();
        }
    }
}
