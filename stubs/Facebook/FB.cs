// Stand-in for the Facebook SDK's sign-in (FB): nobody is signed in, and a sign-in fails, unless a test's own
// call has set the account that signs in.
using System;
using System.Collections.Generic;

namespace Facebook.Unity
{
    public static class FB
    {
        /// <summary>Stand-in only: the account a sign-in gets (null: the sign-in fails).</summary>
        public static string AccountId;
        /// <summary>Stand-in only: that account's friends, id to name.</summary>
        public static readonly Dictionary<string, string> AccountFriends = new Dictionary<string, string>();
        /// <summary>Stand-in only: every app request sent, by its message.</summary>
        public static readonly List<string> AppRequests = new List<string>();

        public static bool IsLoggedIn { get; private set; }

        /// <summary>Answers at once: true when the account is set.</summary>
        public static void LogInWithReadPermissions(IEnumerable<string> permissions, Action<bool> callback)
        {
            IsLoggedIn = AccountId != null;
            callback(IsLoggedIn);
        }

        public static void LogOut()
        {
            IsLoggedIn = false;
        }

        public static void AppRequest(string message)
        {
            AppRequests.Add(message);
        }

        /// <summary>Stand-in only: signs out and forgets the account.</summary>
        public static void Reset()
        {
            IsLoggedIn = false;
            AccountId = null;
            AccountFriends.Clear();
            AppRequests.Clear();
        }
    }
}
