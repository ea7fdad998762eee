// Stand-in for the game server that keeps each player's town: saves held in memory by user id, put there by the host.
using System.Collections.Generic;

namespace Server
{
    public static class GameServer
    {
        private static readonly Dictionary<string, string> s_Saves = new Dictionary<string, string>();

        public static void Upload(string userId, string save)
        {
            s_Saves[userId] = save;
        }

        /// <summary>The saved town of the user, or null when the server has none.</summary>
        public static string Download(string userId)
        {
            string save;
            return userId != null && s_Saves.TryGetValue(userId, out save) ? save : null;
        }

        public static void Reset()
        {
            s_Saves.Clear();
        }
    }
}
