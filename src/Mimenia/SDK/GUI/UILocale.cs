using UnityEngine;
using UnityEngine.UI;

namespace Mimenia.SDK.GUI
{
    /// <summary>
    /// Puts the localized text of a key into the Text beside it.
    /// </summary>
    public class UILocale : MonoBehaviour
    {
        public void Localize(string _key)
        {
            GetComponent<Text>().text = Language.Get(_key);
        }
    }
}
