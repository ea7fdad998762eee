namespace Mimenia.SDK.Tools
{
    public static class StringUtils
    {
        /// <summary>
        /// Escapes the text for a URL part: spaces, line breaks and reserved signs become %XX.
        /// </summary>
        public static string EscapeURL(string _text)
        {
            return System.Uri.EscapeDataString(_text ?? string.Empty);
        }
    }
}
