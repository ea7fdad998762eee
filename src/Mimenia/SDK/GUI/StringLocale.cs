using System;

namespace Mimenia.SDK.GUI
{
    /// <summary>
    /// A text key set in the inspector; read as a string it gives the localized text.
    /// </summary>
    [Serializable]
    public class StringLocale
    {
        public string key;

        public static implicit operator StringLocale(string _key)
        {
            return new StringLocale {key = _key};
        }

        public static implicit operator string(StringLocale _locale)
        {
            return Language.Get(_locale.key);
        }
    }
}
