using System;
using System.Collections.Generic;
using Facebook.Unity;
using Server;
using UnityEngine;

namespace Mimenia.SDK.SocialPlatforms
{
    /// <summary>
    /// Facebook sign-in, the signed-in player's friends and whether the game server keeps their towns.
    /// </summary>
    public class SocialManager
    {
        public class SocialData
        {
            public enum SaveStatus
            {
                WaitingForResponse,
                Available,
                NotExistInDb
            }

            public string id;
            public string name { get; set; }
            public bool isBot { get; set; }
            public SaveStatus Status { get; set; }
            public event Action<SocialData, SaveStatus> OnServerResponse;

            public void ServerResponse(SaveStatus _status)
            {
                Status = _status;
                OnServerResponse?.Invoke(this, _status);
            }
        }

        public static SocialManager instance { get; private set; } = new SocialManager();

        public static List<SocialData> friends = new List<SocialData>();

        public static event Action<List<SocialData>> OnFriendsLoaded;

        public static bool facebookLoggedIn
        {
            get { return FB.IsLoggedIn; }
        }

        /// <summary>
        /// Signs in; on success loads the friends and then runs the callback.
        /// </summary>
        public static void FacebookLogin(Action _onLogin)
        {
            FB.LogInWithReadPermissions(new[] {"public_profile", "user_friends"}, _success =>
            {
                if (!_success)
                    return;
                LoadFriends();
                _onLogin?.Invoke();
            });
        }

        public static void FacebookLogout()
        {
            FB.LogOut();
            friends.Clear();
            OnFriendsLoaded?.Invoke(friends);
        }

        private static void LoadFriends()
        {
            friends.Clear();
            foreach (var friend in FB.AccountFriends)
            {
                SocialData data = new SocialData {id = friend.Key, name = friend.Value};
                DownLoadProfile(data);
                friends.Add(data);
            }
            OnFriendsLoaded?.Invoke(friends);
        }

        /// <summary>
        /// Asks the game server whether it keeps the friend's town.
        /// </summary>
        public static void DownLoadProfile(SocialData _friend)
        {
            _friend.Status = SocialData.SaveStatus.WaitingForResponse;
            _friend.ServerResponse(GameServer.Download(_friend.id) != null ? SocialData.SaveStatus.Available : SocialData.SaveStatus.NotExistInDb);
        }

        /// <summary>
        /// Invites friends to the game.
        /// </summary>
        public static void AppRequest()
        {
            FB.AppRequest("invite");
        }

        /// <summary>
        /// The stand-in sign-in has no pictures: the callback gets a blank texture.
        /// </summary>
        public void LoadIcon(SocialData _friend, Action<Texture> _onLoaded)
        {
            _onLoaded(new Texture2D(2, 2));
        }
    }
}
