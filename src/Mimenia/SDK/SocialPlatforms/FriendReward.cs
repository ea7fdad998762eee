using System.Collections.Generic;
using UnityEngine;

namespace Mimenia.SDK.SocialPlatforms
{
    /// <summary>
    /// The rewards for visiting friends: one per friend until collected.
    /// </summary>
    public class FriendReward : MonoBehaviour
    {
        private readonly List<string> collected = new List<string>();

        public bool CanCollectReward(string _friendId)
        {
            return !collected.Contains(_friendId);
        }
    }
}
