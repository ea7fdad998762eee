/*
 * Shows one social friend as an icon with a photo, a name and a button, and keeps its look in step
 * with the friend's save status. Init stores the friend, loads the photo through a SocialManager
 * callback and wires the button. An available friend is visited at once; otherwise a one-shot
 * server-response handler is attached, and then either a profile download starts or a loading
 * notice appears. RefreshStatus grays the photo unless the friend is available and picks one of
 * three EntityModeSwitcher modes. The second Init overload hands the friend to a caller-supplied
 * invite callback instead.
 */
using System;
using Mimenia.SDK;
using Mimenia.SDK.SocialPlatforms;
using Mimenia.SDK.Tools;
using UnityEngine;
using UnityEngine.UI;
using static Mimenia.SDK.SocialPlatforms.SocialManager.SocialData;


public class FriendsIcon : GUIItem
{
    [SerializeField] protected Text name;
    [SerializeField] protected RawImage image;
    [SerializeField] protected Button inviteButton;
    [SerializeField] protected EntityModeSwitcher modeSwitcher;

    private SocialManager.SocialData myFriend;

    public void Init(SocialManager.SocialData friend)
    {
        myFriend = friend;

        SocialManager.instance.LoadIcon(friend, (photo => { image.texture = photo; }));
        name.text = friend.name;

        RefreshStatus();

        inviteButton.onClick.RemoveAllListeners();
        inviteButton.onClick.AddListener(() =>
        {
            if (myFriend.Status == SaveStatus.Available)
            {
                Players.LoadFriend(myFriend);
                RefreshStatus();
            }
            else
            {
                // Removing before adding leaves one subscription even when the button is pressed
                // again while the response is pending.
                myFriend.OnServerResponse -= CheckResponse;
                myFriend.OnServerResponse += CheckResponse;


                if (myFriend.Status == SaveStatus.NotExistInDb)
                {
                    SocialManager.DownLoadProfile(myFriend);
                }
                else if (myFriend.Status == SaveStatus.WaitingForResponse)
                {
                    SoaringText.instance.Init("friendLoading");
                }

                RefreshStatus();
            }
        });
    }

    private static FriendReward _rewards;

    /// <summary>
    /// Looks up the FriendReward on Player.Current once and caches it in a static field shared by
    /// every icon.
    /// </summary>
    private static FriendReward rewards
    {
        get
        {
            if (_rewards != null) return _rewards;
            _rewards = Player.Current.GetComponent<FriendReward>();
            return _rewards;
        }
    }

    private void RefreshStatus()
    {
        var saveStatus = myFriend.Status;
        // If this friend is the active-or-loading player and is not loaded yet, it is shown as
        // waiting, whatever its stored status.
        if (Players.ActiveOrLoading.UserId == myFriend.id && !Players.ActiveOrLoading.Loaded)
        {
            saveStatus = SaveStatus.WaitingForResponse;
        }
        image.material = saveStatus == SaveStatus.Available ? null : Materials.Get(MaterialType.Grayscale);


        // Mode 2 means waiting. Otherwise the mode is 1 when this friend's reward can be
        // collected, else 0.
        switch (saveStatus)
        {
            case SaveStatus.WaitingForResponse:
                modeSwitcher.Mode = 2;
                break;
            default:
                modeSwitcher.Mode = rewards.CanCollectReward(myFriend.id) ? 1 : 0;
                break;
        }
    }

    /// <summary>
    /// One-shot handler: it unsubscribes itself, then visits the friend who answered only while the
    /// current player is active.
    /// </summary>
    void CheckResponse(SocialManager.SocialData _socialData, SaveStatus _saveStatus)
    {
        _socialData.OnServerResponse -= CheckResponse;
        RefreshStatus();

        if (Player.Current.IsCurrent()) Players.LoadFriend(_socialData);
    }

    public void Init(SocialManager.SocialData friend, Action<SocialManager.SocialData> invite)
    {
        SocialManager.instance.LoadIcon(friend, (photo => { image.texture = photo; }));
        name.text = friend.name;

        inviteButton.onClick.RemoveAllListeners();
        inviteButton.onClick.AddListener(() =>
        {
            invite?.Invoke(friend);
        });

    }
}
