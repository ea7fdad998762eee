/*
 * Checks the main HUD and the buildings and windows it works with: currency labels, the buttons
 * that open windows and a level-up held back while a window is open. It also covers the daily
 * bonus building and its calendar, the administration's casino bubble, the timed special offer and
 * the joy indicator. Time moves only through Engine.Advance and Engine.Step, and raising
 * Clocks.time jumps whole hours or days. The constants are item ids.
 */
using System.Linq;
using Mimenia.SDK;
using Mimenia.SDK.Entities;
using Mimenia.SDK.GUI;
using Mimenia.SDK.IAP;
using Mimenia.SDK.Plugins;
using Mimenia.SDK.SocialPlatforms;
using Mimenia.SDK.Tools;
using Mimenia.SDK.Tutorial;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Stations;

public class HudTests
{
    const int Coins = 1, Gems = 2, Experience = 3, Joy = 14;

    /// <summary>
    /// Gives the text of _owner's Text member found by the given name.
    /// </summary>
    static string Text(object _owner, string _text)
    {
        return ((Text) _owner.Get(_text)).text;
    }

    [Fact]
    public void HudFollowsTheCurrenciesOpensItsWindowsAndHoldsTheLevelUpUntilWindowsClose()
    {
        var player = Town.Start();
        var hud = UIMainInterface.MainInterface;
        // A started town holds 20 gems and 200 coins, and the label shows 150 as soon as 50 coins
        // are removed.
        Assert.Equal(("20", "200"), (Text(hud, "crystalCountText"), Text(hud, "coinsCountText")));
        player.Items.RemoveItem(Coins, 50, null, StatisticTag.GAME);
        Assert.Equal("150", Text(hud, "coinsCountText"));

        Press(hud, "settingsButton");
        Assert.True(Town.Window<UISettingsInterface>().IsOpened);
        Town.Window<UISettingsInterface>().Close();
        Press(hud, "shopButton");
        Assert.True(Town.Window<ShopWindow>().IsOpened);
        Town.Window<ShopWindow>().Close();
        Press(hud, "addCrystalButton");
        // The bank opens on the page whose number is the item id of the button's currency.
        Assert.Equal(Gems, Town.Window<UIBank>().Page);
        Press(hud, "addCoinButton");
        Assert.Equal(Coins, Town.Window<UIBank>().Page);
        Town.Window<UIBank>().Close();
        Press(hud, "freeCrystallButton");
        // The free-gems button makes one Tapjoy request, and the friends button needs level 5.
        Assert.Equal(1, TapjoyUnity.Tapjoy.Requests);
        Press(hud, "friendsButton");
        Assert.Equal("Reach level 5 first", SoaringText.instance.Message);
        Press(hud, "fbButton");
        Assert.True(Town.Window<UISuperFriendly>().IsOpened);

        // A level-up waits while a window is open.
        player.Items.AddItem(Experience, 100, null, StatisticTag.GAME);
        Engine.Advance(1);
        Assert.Equal(2, player.level);
        Assert.False(Town.Window<UILevelUpInterface>().IsOpened);
        Town.Window<UISuperFriendly>().Close();
        Engine.Advance(0.1f);
        Assert.True(Town.Window<UILevelUpInterface>().IsOpened);
        Assert.Equal("2", Text(Town.Window<UILevelUpInterface>(), "levelText"));
    }

    [Fact]
    public void DailyBonusIsCollectedOnceADayAndIsReadyAgainTheNextDay()
    {
        var player = Town.Start();
        var hud = UIMainInterface.MainInterface;
        var daily = player.Entities.GetEntity<EntityDaily>();
        var view = daily.ViewObject.GetComponent<EntityDailyView>();
        Assert.False(daily.IsCollected);
        Assert.True(view.Chest.gameObject.activeSelf);
        Assert.NotNull(daily.BubbleNode.Find("Bubble coin"));

        // At the start's level the calendar waits for a tap on the building.
        Engine.Advance(2.5f);
        var window = Town.Window<UIDailyBonus>();
        Assert.False(window.IsOpened);
        Map.Tap(daily.ViewGameObject);
        Engine.Advance(0.5f);
        var days = (GUIList) window.Get("daysList");
        Assert.Equal(4, days.Count);
        Assert.Equal(("Day 2", "1"), (Text(days.entries[1], "dayText"), ((DayItemPrefab) days.entries[1]).countText.text));
        Press(window, "takeButton");
        Assert.True(daily.IsCollected);
        // Taking the bonus adds 50 coins to the items at once, but the HUD shows 200 until the
        // coins leave the chest 3.1 seconds later.
        Assert.Equal((250, "200"), (player.Items.ItemCount(Coins), Text(hud, "coinsCountText")));
        Assert.Null(daily.BubbleNode.Find("Bubble coin"));
        // The coins come out of the chest a few seconds later, and the HUD counts them then.
        Engine.Advance(3.1f);
        Assert.Equal("250", Text(hud, "coinsCountText"));
        Engine.Advance(6);
        Assert.False(view.Chest.gameObject.activeSelf);

        Map.Tap(daily.ViewGameObject);
        // A second tap on the same day shows only the tomorrow message, and closing pays nothing
        // more.
        Assert.Equal("Come back tomorrow", Text(window, "descriptionText"));
        Press(window, "closeButton");
        Assert.Equal(250, player.Items.ItemCount(Coins));

        // Saved yesterday above level 4: the next day's bonus is ready and the calendar shows by itself.
        player.level = 5;
        Engine.Pause(true);
        // 86400 seconds is one day. The paused town is started again from its save, and its
        // uncollected bonus now sits at position 1.
        Clocks.time += 86400;
        player = Town.Start(true);
        daily = player.Entities.GetEntity<EntityDaily>();
        Assert.Equal((false, 1), (daily.IsCollected, daily.BonusPosition));
        Engine.Advance(2.5f);
        Assert.True(Town.Window<UIDailyBonus>().IsOpened);

        var step = new GameObject("Tutorial step").AddComponent<TutorialActionEntityDailyToggle>();
        step.IsHidden = true;
        var owner = new TutorialOwner();
        owner.Targets.Add(daily);
        // Run with the daily building as its target, the hidden tutorial step completes at once
        // and removes the building's view.
        step.Run(owner);
        Assert.True(step.IsComplete);
        Assert.Null(daily.ViewObject);

        // With the building gone, the calendar opened again closes at once.
        daily.Destroy();
        Town.Window<UIDailyBonus>().Close();
        Town.Window<UIDailyBonus>().Open();
        Assert.False(Town.Window<UIDailyBonus>().IsOpened);
    }

    [Fact]
    public void DailyBuildingAppearsAtItsLevelOrWhenItsQuestBegins()
    {
        // Each pass starts a fresh town, waiting once for LevelRequired 3 and once for
        // QuestRequired 4.
        foreach (bool byQuest in new[] { false, true })
        {
            var player = Town.Start();
            var daily = player.Entities.GetEntity<EntityDaily>();
            // Hidden as a load leaves it: waiting for level 3, or for the story quest of level 2.
            if (byQuest)
                daily.QuestRequired = 4;
            else
                daily.LevelRequired = 3;
            daily.ViewObjectDestroy();

            player.Items.AddItem(Experience, 100, null, StatisticTag.GAME);
            // At level 2 the view is back only when waiting for the quest. 300 experience in all
            // reaches level 3, where after a step both cases show an uncollected bonus with its
            // coin bubble.
            Assert.Equal((2, byQuest), (player.level, daily.ViewObject != null));
            player.Items.AddItem(Experience, 200, null, StatisticTag.GAME);
            Engine.Step();
            Assert.Equal((3, false), (player.level, daily.IsCollected));
            Assert.NotNull(daily.BubbleNode.Find("Bubble coin"));
        }
    }

    [Fact]
    public void TheLastIntroBonusIsCollectedBeforeTheDefaultList()
    {
        var player = Town.Start();
        var daily = player.Entities.GetEntity<EntityDaily>();
        // Set returns the entity, so both settings chain: an intro list of 10, 20 and 30 coins,
        // each a constant Expression, and useIntroList turned on.
        daily.Set("bonusListIntro", new[] { 10, 20, 30 }.Select(c => new ItemDynamic { id = Coins, Count = new Expression(c.ToString()) }).ToArray()).Set("useIntroList", true);
        int coins = player.Items.ItemCount(Coins);
        for (int day = 0; day < 3; day++)
        {
            daily.DoCollect();
            daily.SkipToNextDay(true);
        }
        // Three collections, each followed by SkipToNextDay(true), pay 10 + 20 + 30 = 60. The
        // position then points into the default list, whose entry there is 50.
        Assert.Equal(coins + 60, player.Items.ItemCount(Coins));
        Assert.Equal(50, daily.BonusList[daily.BonusPosition].Count);
    }

    [Fact]
    public void AnAdministrationALoadDestroysHearsNoMoreLevelUps()
    {
        Town.Start();
        Engine.Pause(true);
        Town.Start(true);
        // After a restart from the save, no destroyed EntityAdministration may be left among the
        // listeners.
        Assert.DoesNotContain(Town.Listeners(), l => l is EntityAdministration a && a.IsDestroyed);
    }

    [Fact]
    public void AdministrationShowsItsCasinoBubbleWhileTheSpinIsFree()
    {
        var player = Town.Start();
        var administration = player.Entities.GetEntity("administration");
        Engine.Advance(1.1f);
        Assert.NotNull(administration.BubbleNode.Find("Bubble casino"));

        var roulette = Town.Window<UIRoulette>();
        roulette.Open();
        Press(roulette, "rollButton");
        // Advances one second at a time while the roulette spins, for at most 60 seconds; once the
        // spin is used, the casino bubble is gone.
        for (int i = 0; i < 60 && UIRoulette.rolling; i++)
            Engine.Advance(1);
        Assert.Null(administration.BubbleNode.Find("Bubble casino"));
    }

    [Fact]
    public void AnOfferStartsByLevelCountsDownBuysNothingUnpaidAndEndsAtItsTime()
    {
        var player = Town.Start();
        var hud = UIMainInterface.MainInterface;
        Assert.False(hud.SpecialOfferButton.gameObject.activeSelf);

        player.Items.AddItem(Experience, 100, null, StatisticTag.GAME);
        Assert.True(hud.SpecialOfferButton.gameObject.activeSelf);
        // Reaching level 2 shows the offer, and 1.6 seconds later its countdown reads one hour
        // less a second.
        Engine.Advance(1.6f);
        Assert.Equal("00:59:59", Text(hud, "specialOfferTime"));

        hud.SpecialOfferButton.onClick.Invoke();
        var offer = Town.Window<UISuperOfferInterface>();
        Assert.Equal(("50", "$9.99", "$4.99", "50% OFF"), (Text(offer, "saleValueText"), Text(offer, "oldPrice"), Text(offer, "newPrice"), Text(offer, "salePercent")));
        // Buying sends one gems_offer request to the store. Nothing is paid, so gems stay at 20
        // while the window closes.
        Press(offer, "buyNowButton");
        Assert.Equal(new[] { "gems_offer" }, Store.AppStore.Requests);
        Assert.Equal(20, player.Items.ItemCount(Gems));
        Assert.False(offer.IsOpened);

        // 3600 seconds later the hour is over and the button is hidden.
        Clocks.time += 3600;
        Engine.Advance(1);
        Assert.False(hud.SpecialOfferButton.gameObject.activeSelf);

        // After the cooldown the offer comes again, but not to one who spent past its bound.
        Clocks.time += 7200;
        Engine.Advance(3);
        Assert.True(hud.SpecialOfferButton.gameObject.activeSelf);
        // Marking the product paid makes Purchase grant 50 gems, taking 20 to 70, and hide the
        // button. With BuySum set to 30 the offer stays hidden even after another 7201 seconds.
        Store.AppStore.Paid.Add("gems_offer");
        IAPWrapper.Purchase("gems_offer");
        Assert.Equal((70, false), (player.Items.ItemCount(Gems), hud.SpecialOfferButton.gameObject.activeSelf));
        BankBundles.BuySum = 30;
        Clocks.time += 7201;
        Engine.Advance(3);
        Assert.False(hud.SpecialOfferButton.gameObject.activeSelf);
    }

    [Fact]
    public void AJoyChangeShowsTheTreeProgressForAWhile()
    {
        var player = Town.Start();
        var indicator = Town.Window<UIChristmasTreeIndicator>();

        player.Items.AddItem(Joy, 3, null, StatisticTag.GAME);
        Assert.True(indicator.IsOpened);
        // Adding 3 joy opens the indicator with 3 of 10 on its slider, and it closes again after
        // 5.1 seconds.
        Assert.Equal(3, indicator.Slider.Value);
        Assert.Equal(10, (int) indicator.Slider.Get("maxValue"));
        Engine.Advance(5.1f);
        Assert.False(indicator.IsOpened);

        // Destroyed, the indicator no longer opens on a joy change.
        Object.Destroy(indicator.gameObject);
        // The step after Destroy comes before the joy change, so the change meets an indicator
        // that is already destroyed.
        Engine.Step();
        player.Items.AddItem(Joy, 1, null, StatisticTag.GAME);
        Assert.False(indicator.IsOpened);
    }
}
