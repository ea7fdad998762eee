/*
 * Stores the sound-effect and music switches in PlayerPrefs as the ints 1 or 0, under the keys
 * "sfx" and "music". Both switches read as on until first set, because the getters default to 1.
 * Any stored value other than 1 reads as off.
 */
using UnityEngine;

namespace Mimenia.SDK.Tools
{
    /// <summary>
    /// The sound and music switches, kept in the player's preferences.
    /// </summary>
    public static class SoundManager
    {
        public static bool sfx
        {
            get { return PlayerPrefs.GetInt("sfx", 1) == 1; }
        }

        public static bool music
        {
            get { return PlayerPrefs.GetInt("music", 1) == 1; }
        }

        public static void ToggleSound(bool _on)
        {
            PlayerPrefs.SetInt("sfx", _on ? 1 : 0);
        }

        public static void ToggleMusic(bool _on)
        {
            PlayerPrefs.SetInt("music", _on ? 1 : 0);
        }
    }
}
