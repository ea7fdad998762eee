using System;
using System.IO;

namespace Mimenia.SDK.Networking
{
    public static class ServerConfig
    {
        /// <summary>
        /// Seconds a download may take before it is given up.
        /// </summary>
        public static float LOADING_TIMEOUT = 30;
        /// <summary>
        /// Seconds to wait before a failed download is tried again.
        /// </summary>
        public static float REPEAT_TIMEOUT = 10;

        /// <summary>
        /// The banner and file server: the FILE_SERVER setting of the environment, or else the Data/Files folder
        /// beside the game.
        /// </summary>
        public static string FILE_SERVER = Environment.GetEnvironmentVariable("FILE_SERVER")
            ?? new Uri(Path.Combine(AppContext.BaseDirectory, "Data", "Files") + "/").AbsoluteUri;
    }
}
