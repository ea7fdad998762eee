using UnityEngine;

namespace Mimenia.SDK
{
    /// <summary>
    /// The base of small interface parts.
    /// </summary>
    public class GUIItem : MonoBehaviour
    {
        /// <summary>
        /// Text colours for an amount that is enough and one that is short.
        /// </summary>
        public static Color GoodColor = Color.white;
        public static Color BadColor = Color.red;
        public static Color WarningColor = Color.yellow;
    }
}
