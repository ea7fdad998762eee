// Stand-in for the Unity engine's Application: the platform, a data folder, and OpenURL recorded.
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        /// <summary>Stand-in only: every URL given to OpenURL, in order.</summary>
        public static readonly List<string> OpenedURLs = new List<string>();

        public static void OpenURL(string url)
        {
            OpenedURLs.Add(url);
        }

        /// <summary>A folder beside the build, created on first use: each build (the start's, the tests') keeps its own, as an installed game does.</summary>
        public static string persistentDataPath
        {
            get { return Directory.CreateDirectory(Path.Combine(System.AppContext.BaseDirectory, "PersistentData")).FullName; }
        }

        /// <summary>Stand-in: settable by the host; LinuxPlayer by default.</summary>
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;
    }
}
