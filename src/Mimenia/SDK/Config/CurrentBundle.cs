using UnityEngine;

namespace Mimenia.SDK.Config
{
    /// <summary>
    /// What this build is: its bundle id, version, revision and platform.
    /// </summary>
    public static class CurrentBundle
    {
        public static string identifier = "com.studio.town";
        public static string name = "Town";
        public static string version = "1.0";
        public static string revision = "1";

        public static RuntimePlatform platform
        {
            get { return Application.platform; }
        }

        public static string fullInfo
        {
            get { return identifier + " v." + version + " (" + revision + ") - " + platform; }
        }
    }
}
