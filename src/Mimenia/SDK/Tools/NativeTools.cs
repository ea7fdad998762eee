/*
 * Opens a link through Unity's Application.OpenURL, adding nothing else.
 */
using UnityEngine;

namespace Mimenia.SDK.Tools
{
    public static class NativeTools
    {
        public static void OpenURL(string _url)
        {
            Application.OpenURL(_url);
        }
    }
}
