using UnityEngine;

namespace Mimenia.SDK
{
    /// <summary>
    /// The base of small interface parts.
    /// </summary>
    public class GUIItem : MonoBehaviour
    {
        public Color GoodColor = Color.white;
        public Color BadColor = Color.red;
    }
}
