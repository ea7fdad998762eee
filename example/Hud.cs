/*
 * Builds the HUD canvas and the windows that hang off the GUIManager, mostly through Prefabs.Make,
 * whose callback finishes each new window: list templates, added buttons, fixed quests and offers.
 * Scene calls this after the Player object exists but before Town.json is deserialized, so the
 * windows and the FriendReward component are in place when the save fills them. The roulette and
 * the daily bonus are built by their own methods, and the daily one also sets the "daily" entity's
 * view prefab. The main interface goes on a new canvas of its own, and special offers are
 * registered against a good added to IAPWrapper.Goods.
 */
using Mimenia.SDK;
using Mimenia.SDK.Entities;
using Mimenia.SDK.GUI;
using Mimenia.SDK.IAP;
using Mimenia.SDK.Items;
using Mimenia.SDK.SocialPlatforms;
using Mimenia.SDK.Tools;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The start's HUD and its windows: settings, vote, friends, Facebook quests, roulette and the small windows they
/// open. Built before the player's save loads, since they keep parts of it.
/// </summary>
public static class Hud
{
    public static void Build()
    {
        Transform gui = GUIManager.Instance.transform;
        // Added to the player before its save loads, alongside the windows.
        Player.Current.gameObject.AddComponent<FriendReward>();

        Prefabs.Make<UISystemInfo>(gui);
        Prefabs.Make<UIGemsGift>(gui);
        Prefabs.Make<UILevelUpInterface>(gui);
        Prefabs.Make<UITutorialInterface>(gui);
        Prefabs.Make<BillboardInterface>(gui);
        Prefabs.Make<ShopWindow>(gui, _w =>
        {
            var list = (GUIList) Prefabs.Get(_w, "itemsList");
            var row = Prefabs.Part<ShopItemPrefab>(list, "Item");
            // The row is deactivated so that only the list's copies of it are shown.
            row.gameObject.SetActive(false);
            list.template = row;
        });
        Prefabs.Make<UIVoteInterface>(gui);
        Prefabs.Make<UISettingsInterface>(gui, _w =>
        {
            foreach (string toggle in new[] {"soundButton", "musicButton"})
                ((Component) Prefabs.Get(_w, toggle)).gameObject.AddComponent<Button>();
            // Passing true also reaches language toggles on inactive children, so each of them
            // gets a Button as well.
            foreach (var language in _w.GetComponentsInChildren<LanguageToggleButton>(true))
                language.gameObject.AddComponent<Button>();
        });
        Prefabs.Make<UIFriendsInterface>(gui, _w =>
        {
            var list = (GUIList) Prefabs.Get(_w, "friendsList");
            var icon = Prefabs.Part<FriendsIcon>(list, "Friend");
            var modes = (EntityModeSwitcher) Prefabs.Get(icon, "modeSwitcher");
            // Three empty mode objects, none, reward and waiting, given to the icon's switcher.
            Prefabs.Set(modes, "modes", new[] {new GameObject("none"), new GameObject("reward"), new GameObject("waiting")});
            icon.gameObject.SetActive(false);
            list.template = icon;
        });
        Prefabs.Make<UISuperFriendly>(gui, _w =>
        {
            // Three fixed quests worth 5, 3 and 10 gems; only the invite quest carries a
            // parameter, friends = 2.
            Prefabs.Set(_w, "fbQuests", new[]
            {
                new UISuperFriendly.FbQuest {Tag = "fb_login", gemReward = 5, Parameters = new UISuperFriendly.FbQuestParameter[0]},
                new UISuperFriendly.FbQuest {Tag = "fb_forum", gemReward = 3, Parameters = new UISuperFriendly.FbQuestParameter[0]},
                new UISuperFriendly.FbQuest {Tag = "fb_invite", gemReward = 10, Parameters = new[] {new UISuperFriendly.FbQuestParameter {Name = "friends", Value = 2}}}
            });
            _w.buttons = new UISuperFriendlyButton[3];
            for (int i = 0; i < 3; i++)
            {
                _w.buttons[i] = Prefabs.Part<UISuperFriendlyButton>(_w, "Quest " + (i + 1));
                // The buttons are numbered from 1 to match their part names "Quest 1" to "Quest
                // 3", while the array itself is zero-based.
                Prefabs.Set(_w.buttons[i], "quest", i + 1);
            }
        });
        BuildRoulette(gui);
        BuildDaily(gui);
        Prefabs.Make<UIChristmasTreeIndicator>(gui, _w => _w.JoyItemId = 14);
        Prefabs.Make<UISuperOfferInterface>(gui, _w =>
        {
            _w.CoinObjects = new[] {new GameObject("coins")};
            _w.GemObjects = new[] {new GameObject("gems")};
        });
        // A camera is added only if none has been registered yet.
        if (GameCamera.instance == null)
            new GameObject("Camera").AddComponent<GameCamera>();

        var hud = new GameObject("HUD");
        hud.AddComponent<RectTransform>();
        hud.AddComponent<Canvas>();
        Prefabs.Make<UIMainInterface>(hud.transform, _m =>
        {
            var badge = new GameObject("NewInShop");
            // The new badge sits under the main interface, and the shop count text is moved into
            // it.
            badge.transform.SetParent(_m.transform, false);
            ((Text) Prefabs.Get(_m, "newItemsInShopCountText")).transform.SetParent(badge.transform, false);
            // Each currency's indicator steps the HUD's count text.
            Prefabs.Set(Prefabs.Get(_m, "crystalIndicator"), "label", Prefabs.Get(_m, "crystalCountText"));
            Prefabs.Set(Prefabs.Get(_m, "coinsIndicator"), "label", Prefabs.Get(_m, "coinsCountText"));
            // Two fixed restock hours, 10 and 20.
            Prefabs.Set(_m, "_restockVoteHours", new[] {10, 20});
            _m.SpecialOfferButton.gameObject.AddComponent<EnhancedButton>();
        });
        var good = new VirtualGood {tag = "gems_offer", id = 2, amount = 50, price = "$4.99"};
        // The same VirtualGood instance is both listed in the goods and used as the offer's
        // myGood, so both refer to one object.
        IAPWrapper.Goods.Add(good);
        Prefabs.Make<SpecialOffers>(hud.transform, _s => _s.offers.Add(new OfferType
        {
            myGood = good, baseGood = new VirtualGood {tag = "gems_base", id = 2, amount = 50, price = "$9.99"},
            sale = 50, offerTime = 3600, Cooldown = 7200, LevelStart = 2, CheckPays = true, minPays = 0, maxPays = 20
        }));
    }

    /// <summary>
    /// The calendar window and the view of the daily building: a chest that opens.
    /// </summary>
    static void BuildDaily(Transform _gui)
    {
        Prefabs.Make<UIDailyBonus>(_gui, _w =>
        {
            // AnimationTime is set to 0.3.
            _w.AnimationTime = 0.3f;
            var panel = new GameObject("TakePanel");
            panel.transform.SetParent(_w.transform, false);
            ((Button) Prefabs.Get(_w, "takeButton")).transform.SetParent(panel.transform, false);
            var list = (GUIList) Prefabs.Get(_w, "daysList");
            var day = Prefabs.Part<DayItemPrefab>(list, "Day");
            day.gameObject.SetActive(false);
            list.template = day;
        });
        var view = new GameObject("DailyView");
        // The view is kept inactive while its chest and character parts are made, then activated
        // before being stored as the "daily" entity's prefab.
        view.SetActive(false);
        var daily = view.AddComponent<EntityDailyView>();
        daily.Chest = Prefabs.Part<Animator>(daily, "Chest");
        daily.Character = Prefabs.Part<Animator>(daily, "Character");
        view.SetActive(true);
        EntityDatabase.instance["daily"].prefab = view;
    }

    /// <summary>
    /// A wheel of eight sectors turned by its joint; the arrow at angle zero.
    /// </summary>
    static void BuildRoulette(Transform _gui)
    {
        Prefabs.Make<UIRoulette>(_gui, _w =>
        {
            // The joint's object gets a Rigidbody2D, whose angular drag of 1 slows the wheel once
            // it is spun.
            var wheel = ((Component) Prefabs.Get(_w, "rouletteJoint")).gameObject.AddComponent<Rigidbody2D>();
            wheel.angularDrag = 1;
            Prefabs.Set(_w, "rouletteBody", wheel);
            var sectors = new UIRouletteSector[8];
            for (int i = 0; i < sectors.Length; i++)
            {
                sectors[i] = Prefabs.Part<UIRouletteSector>(wheel, "Sector " + i);
                // Sector i sits at angle -i·45°, 100 units from the wheel's centre, placed
                // clockwise: sector 0 at (100,0), sector 1 at about (70.7,-70.7), and sector 2 at
                // (0,-100).
                float angle = -i * Mathf.PI / 4;
                sectors[i].transform.localPosition = new Vector3(Mathf.Cos(angle), Mathf.Sin(angle), 0) * 100;
            }
            Prefabs.Set(_w, "sectors", sectors);
            ((RectTransform) Prefabs.Get(_w, "rouletteDetector")).position = new Vector3(120, 0, 0);
            ((Image) Prefabs.Get(_w, "pointImage")).rectTransform.anchoredPosition = new Vector2(0, 110);
            Prefabs.Set(_w, "pointSprites", new[] {new Sprite(), new Sprite()});
            ((UILocale) Prefabs.Get(_w, "rollLocale")).gameObject.AddComponent<Text>();
            // A spin costs 50 of the basic currency.
            _w.Price = new Item(ItemDatabase.instance.basicCurrencyId, 50);
            Prefabs.Set(_w, "rewardGenerator", TaskDatabase.instance[1]);
        });
    }
}
