namespace Mimenia.SDK.Config
{
    /// <summary>
    /// Links of this build: its store page and the game's forum.
    /// </summary>
    public static class BundleManager
    {
        public static string forumLink = "http://studio.example/forum";

        public static string AppLink()
        {
            return "market://details?id=" + CurrentBundle.identifier;
        }
    }
}
