/*
 * A window running a three-step social quest. Progress is the static questStage, from 0 to 3,
 * saved for the current player under the "fbquest" serialization key. Quest buttons report their
 * number through onClick to FBButtonPressed, which only moves one step forward from the current
 * stage. The three steps are a Facebook login, opening the forum link, and having enough non-bot
 * friends. Each completed step opens a UIGemsGift window with the gem reward and refreshes the
 * buttons through Load. OnOpen wires the close and info buttons, refreshes buttons and banners,
 * and OnClose removes those listeners.
 */
using UnityEngine;
using UnityEngine.UI;
using Mimenia.SDK;
using Mimenia.SDK.GUI;
using Mimenia.SDK.Networking;
using Mimenia.SDK.Items;
using Mimenia.SDK.Tools;
using Mimenia.SDK.Config;
using Mimenia.SDK.Plugins;
using Mimenia.SDK.SocialPlatforms;
using Mimenia.SDK.BannerRouter;

public class UISuperFriendly : BannerRouterWindow
{
	public static UISuperFriendly instance = null;

	[System.Serializable]
	public class FbQuest
    {
        public string Tag;
        public int gemReward;
        public FbQuestParameter[] Parameters;
    }

    [System.Serializable]
    public class FbQuestParameter
    {
        public string Name;
        public int Value;
    }

    /// <summary>
    /// Indexed by quest number minus one: quest 1 uses fbQuests[0], and quest 3 reads its friend
    /// target from Parameters[0].
    /// </summary>
    [Tooltip("Квесты ФБ")]
    [SerializeField]
    FbQuest[] fbQuests;
    [SerializeField]
    private UnityEngine.UI.Button MoreAppsButton;
    public UISuperFriendlyButton[] buttons;
    public UnityEngine.UI.Button CloseButton;

    private System.Action<int> onClick;

    /// <summary>
    /// Static, so QuestStage and QuestDone can be read without an instance of the window.
    /// </summary>
    private static int questStage;

    [SerializeField]
    private Button infoButton;
    [SerializeField]
    private GameObject infoHint;

    public static int QuestStage { get { return questStage; } }

    public static bool QuestDone { get { return questStage >= 3; } }

    protected override void Awake()
	{
		instance = this;
		onClick += FBButtonPressed;
        // Any earlier handler under this key is removed before this instance registers, so only
        // the latest instance's callbacks handle saving and loading.
        PlayerData.SerializationUnsubscribe("fbquest");
        PlayerData.SerializationSubscribe("fbquest", OnSerialize, OnDeserialize);
    }

    private void OnDeserialize(Player player, JsonObject jsonObject)
    {
        // Data for players other than the current one is ignored, and a missing key resets the
        // stage to 0.
        if (!player.IsCurrent()) return;

        questStage = JSONHelper.Get(jsonObject, "questStage", 0);
    }

    private JsonObject OnSerialize(Player player)
    {
        return new JsonObject
        {
            {"questStage", questStage },
        };
    }

    public void FBButtonPressed(int FBType)
	{
        // Only the step right after the current stage does anything. At stage 1, pressing 3 is
        // ignored and pressing 2 advances to stage 2.
        if (FBType > questStage)
        {
            if (FBType == 1 && questStage == 0)
            {
                bool loggedIn = SocialManager.facebookLoggedIn;
                if (loggedIn)
                {
                    // The stage is set before the reward is taken, since gems are added only
                    // inside the callback given to the gifts window.
                    questStage = 1;
                    Load();
                    var gemsWindow = GUIManager.Instance.GetWindow<UIGemsGift>();
                    gemsWindow.Init(
                        () => { Player.Current.Items.AddItem(new Item(Player.Current.Items.Gems.id, fbQuests[FBType - 1].gemReward), null, StatisticTag.Social, ProcessMethod.Instant, DisplayType.Normal); },
                        Player.Current.Items.Gems.id, fbQuests[FBType - 1].gemReward, GetQuestName(FBType)
                        );
                }
                else
                {
                    // When not logged in, the login only refreshes the buttons through Load, and
                    // the stage stays 0 until the button is pressed again.
                    SocialManager.FacebookLogin(Load);
                }
            }
            else if (FBType == 2 && questStage == 1)
            {
                // This step counts as done as soon as the link opens.
                NativeTools.OpenURL(BundleManager.forumLink);
                questStage = 2;
                var gemsWindow = GUIManager.Instance.GetWindow<UIGemsGift>();
                gemsWindow.Init(
                    () => { Player.Current.Items.AddItem(new Item(Player.Current.Items.Gems.id, fbQuests[FBType - 1].gemReward), null, StatisticTag.Social, ProcessMethod.Instant, DisplayType.Normal); },
                    Player.Current.Items.Gems.id, fbQuests[FBType - 1].gemReward, GetQuestName(FBType)
                    );
                Load();
            }
            else if (FBType == 3 && questStage == 2)
            {
                var realFriends = SocialManager.friends.FindAll(x => { return !x.isBot; });
                // For example, with Parameters[0].Value = 5 and 3 non-bot friends, the code sends
                // an app request and closes the window, leaving the stage at 2.
                if (realFriends.Count >= fbQuests[FBType - 1].Parameters[0].Value)
                {
                    questStage = 3;
                    var gemsWindow = GUIManager.Instance.GetWindow<UIGemsGift>();
                    gemsWindow.Init(
                        () => { Player.Current.Items.AddItem(new Item(Player.Current.Items.Gems.id, fbQuests[FBType - 1].gemReward), null, StatisticTag.Social, ProcessMethod.Instant, DisplayType.Normal); },
                        Player.Current.Items.Gems.id, fbQuests[FBType - 1].gemReward, GetQuestName(FBType)
                        );
                    Load();
                }
                else
                {
                    SocialManager.AppRequest();
                    Close();
                }
            }
        }
	}

    private string GetQuestName(int FBType)
    {
        // Localizes Tag and replaces "{i}" with parameter i's value. For example, "Invite {0}
        // friends" with Value 5 becomes "Invite 5 friends".
        if (fbQuests[FBType - 1].Parameters.Length == 0) return fbQuests[FBType - 1].Tag.Localize();
        
        string result = fbQuests[FBType - 1].Tag.Localize();

        for (int i = 0; i < fbQuests[FBType - 1].Parameters.Length; i++)
        {
            result = result.Replace("{" + i + "}", fbQuests[FBType - 1].Parameters[i].Value.ToString());
        }

        return result;
    }

    public void Load()
    {
        for (int i = 0; i < buttons.Length; i++)
		{
			// Button i shows quest i + 1, so fbQuests needs at least as many entries as buttons.
			buttons[i].Init(onClick, fbQuests[i].gemReward, GetQuestName(i + 1));
		}
	}

	public override void OnOpen()
	{
		// Listeners are added on every open and removed in OnClose, so they do not pile up.
		CloseButton.onClick.AddListener(Close);

		infoButton.onClick.AddListener(() => { SetHintVisible(!infoHint.activeSelf); });

		Load();

		UpdateBanners(true);

		// banners and myFile are inherited from BannerRouterWindow and are checked after
		// UpdateBanners(true). If either is null, the banner button is hidden.
		if (banners == null || myFile == null)
		{
			bannerButton.gameObject.SetActive(false);
		}

		base.OnOpen();
	}

	public override void OnClose()
    {
        CloseButton.onClick.RemoveAllListeners();
		infoButton.onClick.RemoveAllListeners();
		// The hint is hidden on close so the next opening starts with it hidden.
		infoHint.SetActive(false);
		base.OnClose();
    }

	private void SetHintVisible(bool _visible)
	{
		infoHint.SetActive(_visible);
	}
}
