/*
 * Runs the main HUD: the gem and coin counters, the shop badge, and buttons for settings, shop,
 * friends, bank and offers. Awake wires the buttons and the player events and registers the "vote"
 * save data. While the HUD is enabled, OnLoad refreshes it for the active player, and Init runs
 * only for the own city. The object dragged by the camera is remembered so that ResetObject can
 * put it back. The level-up window, the daily bonus and the vote popup wait until the open windows
 * close, and the vote flags are saved through Serialize and Deserialize.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Mimenia.SDK;
using Mimenia.SDK.Entities;
using Mimenia.SDK.GUI;
using Mimenia.SDK.Items;
using Mimenia.SDK.Plugins;
using Mimenia.SDK.Tools;
using UnityEngine;
using UnityEngine.UI;

public class UIMainInterface : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; the static ShowVote and ItemDragger read it.
    /// </summary>
    public static UIMainInterface MainInterface = null;

    [SerializeField]
    private Mimenia.SDK.GUI.UIItemCountSlider expSlider = null;

    [SerializeField]
    private Button settingsButton = null, shopButton = null, friendsButton = null;
    [SerializeField]
    private Button freeCrystallButton = null, inStorageButton = null;
    [SerializeField]
    private Button addCrystalButton = null, addCoinButton = null;

    [SerializeField]
    private Text crystalCountText = null, coinsCountText = null, itemsCountText = null, newItemsInShopCountText = null;
    [SerializeField]
    private ResourceIndicator crystalIndicator = null, coinsIndicator = null;

    [SerializeField]
    private Text cityNameText = null;
    [SerializeField]
    private Button renameCityButton = null;   

    [SerializeField]
    private Button fbButton = null;

    
    [SerializeField]
    public Button SpecialOfferButton = null;

    [SerializeField]
    private Text specialOfferTime = null;
    
    [SerializeField]
    private Animation hideAnimation = null;
    

    private EntityBase Storage = null;
    [HideInInspector]
    public Transform draggedObject = null;
    [HideInInspector]
    public Vector3 startPosition = new Vector3();

    public MagicButtonAnim goHomeButton;
    public Canvas myCanvas
    {
        // Looks up the parent canvas on every get.
        get { return GetComponentInParent<Canvas>(); }
    }

    [SerializeField]
    [TooltipAttribute("Уровень появления голосования")]
    private int voteLevel = 6;
    [SerializeField]
    [TooltipAttribute("Уровень опыта, при достижении которого показывается голосование")]
    private int voteStartExp = 20;
    [SerializeField]
    [TooltipAttribute("Уровень появления дэйлибонуса")]
    private int dailyLevel = 4;

    //Инициализация верхней панели
    private void Init()
    {
        expSlider.Init();
        crystalCountText.text = Player.Current.Items.Gems.Count.ToString();
        coinsCountText.text = Player.Current.Items.Coins.Count.ToString();

        // Init runs on each load of the own city, so the drag handlers are removed before they
        // are added.
        GameCamera.instance.OnDragStart -= OnDragStart;
        GameCamera.instance.OnDragStart += OnDragStart;
        GameCamera.instance.onDragEnd -= OnDragEnd;
        GameCamera.instance.onDragEnd += OnDragEnd;

        // Storage is looked up by the name "Storage"; a missing one only logs a warning.
        Storage = Player.Current.Entities.GetEntity("Storage");

        if (Storage == null)
            Debug.LogWarning("Storage is not found");
        
        SetCountOfNewInShop();
        ShowDaily();
    }

    /// <summary>
    /// Remembers the dragged transform and its start position, except when it has no EntityView, is
    /// a builder or is a road, so ResetObject never moves those back.
    /// </summary>
    void OnDragStart(Transform obj)
    {
        if (obj == null)
            return;

        EntityView entityView = obj.GetComponent<EntityView>();

        if (entityView == null)
            return;
        if (entityView.Entity as EntityBuilder)
        {
            return;
        }
        if (entityView.Entity.EntityData.Category == EntityCategory.Road)
        {
            return;
        }
        draggedObject = obj;
        startPosition = draggedObject.position;
    }

    private bool wait = false;

    /// <summary>
    /// A negative count refreshes both counters. A positive one calls ShowVote only until the vote
    /// level and experience thresholds are first met and _isLevelShow is set.
    /// </summary>
    private void ItemUpdate(int pId, int pCount, StatisticTag pStatisticTag)
    {
        if (pCount < 0)
        {
            crystalCountText.text = Player.Current.Items.Gems.Count.ToString();
            coinsCountText.text = Player.Current.Items.Coins.Count.ToString();
        }else if (!_isLevelShow)
        {
            ShowVote();
        }
    }

    /// <summary>
    /// A gem or coin effect steps its indicator's label to the count held, once the effect plays.
    /// </summary>
    private void ShowEffect(PlayerItems.OnItemUpdateStack _effect)
    {
        // Only gem and coin effects have an indicator; any other item is ignored.
        var indicator = _effect.ItemId == Player.Current.Items.Gems.id ? crystalIndicator
            : _effect.ItemId == Player.Current.Items.Coins.id ? coinsIndicator : null;
        if (indicator == null)
            return;
        indicator.SetTargetValue(Player.Current.Items.ItemCount(_effect.ItemId), 1);
        indicator.ValueTweenProgress();
    }

    public void ShowHouseButton(bool show = true)
    {
        inStorageButton.gameObject.SetActive(show);
    }

    void OnDragEnd()
    {
    }

    /// <summary>
    /// Waits one frame first. With setStartPos, the object goes back to its start, and the nav area
    /// is applied again for every map object whose name matches. The object is then deselected.
    /// draggedObject is cleared in both cases.
    /// </summary>
    public IEnumerator ResetObject(bool setStartPos = false)
    {
        yield return null;
        if (setStartPos)
        {
            draggedObject.position = startPosition;
          
            foreach (var mapObject in MapObject.objectList)
            {
                if (mapObject.transform.name == draggedObject.name)
                {
                    Map.ApplyNavArea(mapObject.BoundingBox, mapObject, true);
                }
            }
    
            Map.instance.DeselectCurrentMapObject(draggedObject);
        }
        
        draggedObject = null;
    }
   
    /// <summary>
    /// The button using FBAvailible is shown only when that is true in the own city; the home
    /// button sprite shows whether the active player is the current one.
    /// </summary>
    private void PlayerOnOnActiveChanged(Player player)
    { 
        ShowFBButton(Player.FBAvailible && Player.Active.IsCurrent());
        SetCountOfNewInShop();
        goHomeButton.SetSprite(player.IsCurrent());
    }

    public void RefreshOfferButton(bool enabled)
    {
        SpecialOfferButton.gameObject.SetActive(enabled);
    }

    public void UpdateOfferTime(long time)
    {
        specialOfferTime.text = Clocks.SecToTimeWithoutLetters(time);
    }
    private void OpenSettings()
    {
        UISettingsInterface.Show();
    }

    private void OpenShop()
    {
        // The shop opens only in the own city; elsewhere the button returns home.
        if(Player.Active.IsCurrent())
            ShopWindow.Show();
        else
            Players.ReturnHome();
    }

    private void OpenFriends()
    {
        if (Player.FBAvailible)
        {
            UIFriendsInterface.Show();
        }
        else
        {
            // Without access, the friends button shows Player.FBLevel as soaring text.
            SoaringText.instance.Init(Player.FBLevel);
        }
    }

    private void BuyDiamonds()
    {
        UIBank.ShowPage(Player.Current.Items.Gems.id);
    }

    private void BuyCoins()
    {
        UIBank.ShowPage(Player.Current.Items.Coins.id);
    }

    public void ShowFBButton(bool active)
    {
        // The button is always hidden while another player's city is shown.
        if (!Player.Active.IsCurrent())
            fbButton.gameObject.SetActive(false);
        else
        {
            fbButton.gameObject.SetActive(active);
        }
    }
    
    private void ShowFbQuest()
    {
        GUIManager.Instance.OpenWindow<UISuperFriendly>();
    }

    private void FreeCrystal()
    {
        TapjoyMimenia.ShowOffers();
    }

    private void Awake()
    {
        UIEventManager.OnUIVisibilityChanged += NeedShowMainUi;
        MainInterface = this;
        settingsButton.onClick.AddListener(OpenSettings);
        shopButton.onClick.AddListener(OpenShop);
        friendsButton.onClick.AddListener(OpenFriends);
        fbButton.onClick.AddListener(ShowFbQuest);
        freeCrystallButton.onClick.AddListener(FreeCrystal);
        addCrystalButton.onClick.AddListener(BuyDiamonds);
        addCoinButton.onClick.AddListener(BuyCoins);

        SpecialOfferButton.gameObject.SetActive(false);

        Player.Current.Items.ItemsUpdatedEvent += ItemUpdate;
        Player.Current.Items.OnEffect += ShowEffect;
        PlayerExperience.LevelUpEvent += OpenLevelUpWindow;
        PlayerExperience.LevelUpEvent += () => ShowFBButton(Player.FBAvailible);
        Player.NewBuildingListUpdate += SetCountOfNewInShop;
        Player.OnActiveChanged += PlayerOnOnActiveChanged;

        CityBillboard.OnNameLoad += (string newName) => { cityNameText.text = newName; };
        renameCityButton.onClick.AddListener(BillboardInterface.Show);
        
        // Ties the save key "vote" to Serialize and Deserialize below.
        PlayerData.SerializationSubscribe("vote", Serialize, Deserialize);
    }
    
    public void Population_OnValuesGlobalChanged()
    {
    }

    /// <summary>
    /// The badge is hidden in another player's city or when nothing is new; otherwise it shows the
    /// count.
    /// </summary>
    void SetCountOfNewInShop()
    {
        if (!Player.Active.IsCurrent())
        {
            newItemsInShopCountText.transform.parent.gameObject.SetActive(false);
            return;
        }
        
        int newInShopCount = ShopWindow.instance.GetCountOfNew();
        
        newItemsInShopCountText.transform.parent.gameObject.SetActive(newInShopCount > 0);
        
        if (newInShopCount > 0)
            newItemsInShopCountText.text = newInShopCount.ToString();
        
    }

    void OpenLevelUpWindow()
    {
        // Removing before adding keeps one subscription across several level-ups.
        GUIElement<WindowBase>.OnClosed -= WindowBase_OnClosed;
        GUIElement<WindowBase>.OnClosed += WindowBase_OnClosed;
        
        WaitCloseWindows(
            () =>
            {
                GUIManager.Instance.OpenWindowQueued<UILevelUpInterface>();
            });
    }

    [HideInInspector]
    public bool LvlUpWindowCompleted = true;

    void WindowBase_OnClosed(WindowBase window)
    {
        if (window is UILevelUpInterface)
        {
            GUIElement<WindowBase>.OnClosed -= WindowBase_OnClosed;
            // The handler removes itself once the level-up window closes.
            LvlUpWindowCompleted = true;
        }
    }

    public void WaitCloseWindows(System.Action action, float waitTime = 0)
    {
        StartCoroutine(WaitCloseAllWindows(action, waitTime));
    }
    /// <summary>
    /// The optional delay comes first, and then the check repeats every frame. wait stays true
    /// until the action runs, which makes ShowVoteInterface skip.
    /// </summary>
    public IEnumerator WaitCloseAllWindows(System.Action action, float waitTime = 0)
    {
        wait = true;
        if (waitTime > 0)
        {
            yield return new WaitForSeconds(waitTime);
        }
        while (GUIManager.Instance.AnyWindowsOpened(true, false) || UITutorialInterface.IsOpen() || (GameCamera.GetRestrictions() & GameCamera.Restriction.MOVE) != 0)//ожидание закрытия окошка будет до тех пор, пока одно из них не открыто
        {
            yield return null;
        }
        wait = false;
        action.Execute();
    }
    
    private void Deserialize(Player _player, JsonObject _jsonObject)
    {
        // Other players' saves are ignored, and any missing key reads as false.
        if (!_player.IsCurrent())
            return;
        _isVote = _jsonObject.Get("v", false);
        _isLevelShow = _jsonObject.Get("l", false);
        _voteShown = _jsonObject.Get("vs", false);
    }

    private JsonObject Serialize(Player _player)
    {
        // The keys v, l and vs hold _isVote, _isLevelShow and _voteShown.
        return new JsonObject()
        {
            {"v", _isVote},
            {"l", _isLevelShow},
            {"vs", _voteShown}
        };
    }
    
    /// <summary>
    /// These flags are static; Deserialize writes them from the own player's save only, so a
    /// visited friend's values do not replace them.
    /// </summary>
    private static bool _isVote = false;
    private static bool _isLevelShow = false;
    
    /// <summary>
    /// Nothing is queued while a WaitCloseAllWindows is pending. Otherwise the vote window is
    /// queued after a timeout of 5, and its callback sets _isVote, so ShowVote returns early from
    /// then on.
    /// </summary>
    public void ShowVoteInterface()
    {
        if(wait == false)
            this.CallTimeout(() =>
            {
                GUIManager.Instance.CallInQueue(() => UIVoteInterface.Show(() => _isVote = true));
            }, 5);
    }

    [SerializeField]
    [TooltipAttribute("Часы обновления голосовалки")]
    private int[] _restockVoteHours;
    private bool _voteShown = false;
    /// <summary>
    /// With the default dailyLevel of 4, this needs level 5 or more. A collected daily queues
    /// ShowVote. An enabled, uncollected one opens the bonus window after a timeout of 2.
    /// </summary>
    public void ShowDaily()
    {
        if (Player.Current.level <= dailyLevel)
            return;
        
        EntityDaily daily = Player.Current.Entities.GetEntity<EntityDaily>();
        
        if (daily == null || daily.IsForcedHidden)
            return;

        if (daily.IsCollected)
        {
            GUIManager.Instance.CallInQueue(ShowVote);
        }
        else if(daily.IsEnabled)
        {
            this.CallTimeout(() =>
            {
                GUIManager.Instance.OpenWindowQueued<UIDailyBonus>();
            }, 2);
        }
    }
    
    /// <summary>
    /// The first pass needs level voteLevel and voteStartExp experience (6 and 20 by default), and
    /// then _isLevelShow latches. At level 7 with 25 experience and a restock hour reached, the
    /// vote is shown. A later call with no hour reached shows nothing.
    /// </summary>
    public static void ShowVote()
    {
        if (_isVote)
            return;

        if (_isLevelShow == false)
        {
            if (Player.Current.level < MainInterface.voteLevel)
                return;

            if (Player.Current.Items.Experience.Count < MainInterface.voteStartExp)
                return;

            _isLevelShow = true;
        }
        
        foreach (int hour in MainInterface._restockVoteHours)
        {
            if (Player.Current.IsTimeReachedOffline(hour) || Player.Current.IsTimeReachedNow(hour))
            {
                MainInterface._voteShown = false;
                break;
            }
        }
        if (MainInterface._voteShown == false)
        {
            MainInterface.ShowVoteInterface();
        }
        // Marked as shown even when nothing was shown, so only a restock hour clears it.
        MainInterface._voteShown = true;
    }
   

    private void NeedShowMainUi(bool show)
    {
        // Plays the showMain or hideMain clip on each visibility change.
        hideAnimation.Play(show ? "showMain" : "hideMain");
    }

    void OnLoad(Player _player, bool _isFirstLoad)
    {
        // Every load refreshes the buttons for the active player; only the own player's load runs
        // Init.
        PlayerOnOnActiveChanged(_player);
        if(_player.IsCurrent())
            Init();
    }

    void OnEnable()
    {
        // OnLoad is called only while this component is enabled.
        Player.OnLoaded += OnLoad;
    }

    void OnDisable()
    {
        Player.OnLoaded -= OnLoad;
    }
}
