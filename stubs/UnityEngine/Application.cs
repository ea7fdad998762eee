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

        /// <summary>A folder under the machine's temp folder, created on first use.</summary>
        public static string persistentDataPath
        {
            get { return Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "unity-stand-in")).FullName; }
        }

        /// <summary>Stand-in: settable by the host; LinuxPlayer by default.</summary>
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;
    }
}
