/*
 * Window listing the player's non-bot social friends as FriendsIcon entries. Each open subscribes
 * to player changes and friend-list loads, wires the buttons and fills the list; OnClose removes
 * those subscriptions and the close listener. When not logged in, both the login and add buttons
 * start a login whose callback rebuilds the window. When logged in, the add button sends an app
 * request. A change of active player closes the window.
 */
using System;
using System.Collections.Generic;
using Mimenia.SDK;
using Mimenia.SDK.GUI;
using Mimenia.SDK.SocialPlatforms;
using UnityEngine;
using UnityEngine.UI;

public class UIFriendsInterface : WindowBase
{
    [SerializeField] private Button closeButton;
    [SerializeField] private Button facebookButton;
    [SerializeField] private Button addButton;
    [SerializeField] private GUIList friendsList;
    [SerializeField] private Texture JamesIcon;
    [SerializeField] private ScrollRect scrollRect;
    /// <summary>
    /// Static copy of the serialized JamesIcon, assigned in Awake so it can be read without a
    /// window reference.
    /// </summary>
    public static Texture JamesTexture;

    private void Init()
    {
        facebookButton.gameObject.SetActive(!SocialManager.facebookLoggedIn);

        facebookButton.onClick.RemoveAllListeners();
        facebookButton.onClick.AddListener(() =>
        {
            if (SocialManager.facebookLoggedIn)
            {
                facebookButton.transform.parent.gameObject.SetActive(false);
            }
            else
            {
                SocialManager.FacebookLogin(Init);
            }
        });

        addButton.onClick.RemoveAllListeners();
        addButton.onClick.AddListener(() =>
        {
            if (SocialManager.facebookLoggedIn)
            {
                SocialManager.AppRequest();
            }
            else
            {
                SocialManager.FacebookLogin(Init);
            }
        });

        var friends = SocialManager.friends;

        // i advances only for friends that are shown, so entries stay contiguous when bots are
        // mixed in. For example, friends [bot, A, B] fill entries 0 and 1.
        var i = 0;
        foreach (var friend in friends)
        {
            if (friend.isBot) continue;
            FriendsIcon element = (FriendsIcon)friendsList.getElement(i++);
            element.Init(friend);
        }
    }


    /// <summary>
    /// The index counts only the friends that are not bots, as the displayed entries do.
    /// </summary>
    public FriendsIcon GetFriend(string _fbid)
    {
        var index = SocialManager.friends.FindAll(t => !t.isBot).IndexOf(t => t.id == _fbid);
        return (FriendsIcon) friendsList.entries.Get(index);
    }

    public void ScrollToBegin()
    {
        scrollRect.horizontalNormalizedPosition = 0f;
    }

    public static void Show()
    {
        GUIManager.Instance.GetWindow<UIFriendsInterface>().Open();
    }

    public override void OnOpen()
    {
        Player.OnActiveChanged += PlayerOnOnActiveChanged;
        // Added on every open and removed in OnClose, so repeated opens do not stack listeners.
        closeButton.onClick.AddListener(() => Close());
        Init();

        SocialManager.OnFriendsLoaded += OnLoaded;
    }

    private void OnLoaded(List<SocialManager.SocialData> _socialDatas)
    {
        Init();
    }

    private void PlayerOnOnActiveChanged(Player player)
    {
        this.Close();
    }

    public override void OnClose()
    {
        Player.OnActiveChanged -= PlayerOnOnActiveChanged;
        closeButton.onClick.RemoveAllListeners();
        SocialManager.OnFriendsLoaded -= OnLoaded;
    }

    protected override void Awake()
    {
        JamesTexture = JamesIcon;
        // Subscribed for the window's lifetime and removed in OnDestroy.
        Player.OnAfterLoaded += Player_OnAfterLoaded;
    }


    private void Player_OnAfterLoaded(Player player, bool isFirst)
    {
    }

    private void OnDestroy()
    {
        Player.OnAfterLoaded -= Player_OnAfterLoaded;
    }
}
