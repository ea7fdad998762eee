/*
 * Switches the shown town between the player's own and a friend's save. LoadFriend downloads the
 * save, hides the home views, builds a second Player from it and makes that Player Active, while
 * ReturnHome destroys it and recreates the home views. The visit field holds the friend's load
 * state and is null at home; Player.Current stays the home player throughout.
 */
using Mimenia.SDK.SocialPlatforms;
using Server;
using UnityEngine;

namespace Mimenia.SDK
{
    /// <summary>
    /// Visits: a friend's town is loaded from the game server and shown in place of the player's own, until the
    /// player returns home.
    /// </summary>
    public static class Players
    {
        public class PlayerLoadInfo
        {
            public string UserId { get; set; }
            public bool Loaded { get; set; }
            public Player Player { get; set; }
        }

        private static PlayerLoadInfo visit;

        /// <summary>
        /// The friend visited or being loaded, else the current player.
        /// </summary>
        public static PlayerLoadInfo ActiveOrLoading
        {
            // At home, a new info for Player.Current is built on every read.
            get { return visit ?? new PlayerLoadInfo {UserId = Player.Current.UserId, Loaded = true, Player = Player.Current}; }
        }

        public static void LoadFriend(SocialManager.SocialData _friend)
        {
            string save = GameServer.Download(_friend.id);
            // A friend with no save gets NotExistInDb, and the current town is left as it was.
            if (save == null)
            {
                _friend.ServerResponse(SocialManager.SocialData.SaveStatus.NotExistInDb);
                return;
            }

            // Any earlier visit is destroyed first, so only one friend Player exists at a time.
            Unload();
            visit = new PlayerLoadInfo {UserId = _friend.id};
            ShowTown(Player.Current, false);

            Player home = Player.Current;
            Player friend = new GameObject("Player " + _friend.id).AddComponent<Player>();
            // Current is put back right after the component is added, so only Player.Active points
            // at the friend.
            Player.Current = home;
            friend.UserId = _friend.id;
            friend.Deserialize(JsonObject.FromJson(save));
            visit.Player = friend;
            visit.Loaded = true;
            Player.Active = friend;
        }

        public static void ReturnHome()
        {
            if (visit == null)
                return;
            Unload();
            ShowTown(Player.Current, true);
            Player.Active = Player.Current;
        }

        private static void Unload()
        {
            if (visit != null && visit.Player != null)
            {
                visit.Player.Entities.Clear();
                Object.Destroy(visit.Player.gameObject);
            }
            visit = null;
        }

        private static void ShowTown(Player _player, bool _show)
        {
            foreach (var entity in _player.Entities.All)
            {
                if (_show)
                    entity.ViewObjectCreate();
                else
                    entity.ViewObjectDestroy();
            }
        }
    }
}
