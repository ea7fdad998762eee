/*
 * Sets up single rows from SceneExtend.Row in a started town, calls each Init form and checks the
 * texts, sprites and flags it leaves. Wheat is an item id and Bakery an entity id, and the player
 * holds 6 wheat at start.
 */
using Mimenia.SDK.GUI;
using Mimenia.SDK.Items;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Item rows: NewItemsPrefab, DeliveryItemPrefab, ShopItemDescriptionPrefab and DayItemPrefab.
/// </summary>
public class ItemRowsTests
{
    const int Coins = 1, Wheat = 4, Bakery = 3;

    static T Row<T>() where T : MonoBehaviour
    {
        var row = SceneExtend.Row<T>();
        row.gameObject.SetActive(true);
        return row;
    }

    [Fact]
    public void NewItemsShowAnItemOrAnEntityWithItsCount()
    {
        Town.Start();
        var row = Row<NewItemsPrefab>();

        // InitItem hides the count. Init with an entity id and a count shows it signed as +3 and
        // clears isItem, and InitEntity hides it again and turns the hint on.
        row.InitItem(Wheat);
        Assert.Equal((Wheat, true, false), (row.myId, row.isItem, row.countText.gameObject.activeSelf));
        row.Init(Bakery, 3);
        Assert.Equal((Bakery, false, true, "+3"), (row.myId, row.isItem, row.countText.gameObject.activeSelf, row.countText.text));
        row.InitEntity(Bakery);
        Assert.False(row.countText.gameObject.activeSelf);
        Assert.True(row.showHint);
    }

    [Fact]
    public void DeliveryTicksWhenEnoughIsHeldAndItsImageShowsTheHint()
    {
        Town.Start();
        var row = Row<DeliveryItemPrefab>();

        // With 6 wheat held, needing 6 shows the tick; needing 7 hides it and shows held over
        // needed as 6/7.
        row.Init(new Item(Wheat, 6));
        Assert.True(row.Mark.activeSelf);
        row.Init(new Item(Wheat, 7));
        Assert.False(row.Mark.activeSelf);
        Assert.Equal("6/7", row.countText.text);

        ((Button) row.Get("ImageButton")).onClick.Invoke();
        var hint = GUIManager.Instance.GetWindow<UIItemHInt>();
        Assert.True(hint.IsOpened);
        Assert.Equal(("wheat", "6"), (((Text) hint.Get("nameText")).text, ((Text) hint.Get("countText")).text));
    }

    [Fact]
    public void ShopDescriptionInitForms()
    {
        Town.Start();
        var row = Row<ShopItemDescriptionPrefab>();
        var max = (Text) row.Get("maxText");
        var sprite = new Sprite();

        // A true third argument signs the count with + and false signs it with -. Without it the
        // count is plain and maxText is hidden.
        row.Init(sprite, 3, true);
        Assert.Equal("+3", row.countText.text);
        row.Init(sprite, 3, false);
        Assert.Equal("-3", row.countText.text);
        row.Init(sprite, 4);
        Assert.Equal(("4", sprite, false), (row.countText.text, row.image.sprite, max.enabled));
        row.Init(sprite, "full");
        Assert.Equal("full", row.countText.text);
        // Init with text alone hides the image. A bare number shows +5 with the People sprite and
        // maxText, and adding true leaves the number unsigned.
        row.Init("soon");
        Assert.Equal(("soon", false), (row.countText.text, row.image.enabled));
        row.Init(5);
        Assert.Equal(("+5", true, "People"), (row.countText.text, max.enabled, row.image.sprite.name));
        row.Init(5, true);
        Assert.Equal("5", row.countText.text);
    }

    [Fact]
    public void DaysShowFromOneAndMarkTodayAndThePast()
    {
        Town.Start();
        var day = Row<DayItemPrefab>();
        var bg = (SpriteToggle) day.Get("bg");
        var today = (Image) day.Get("currentDayImage");

        // The second argument is the day's index, shown from 1, so 2 reads Day 3. When it equals
        // the third argument, today's image and the background are on; a later day has both off.
        day.Init(new Item(Coins, 50), 2, 2);
        Assert.Equal(("Day 3", "50", true, true), (((Text) day.Get("dayText")).text, day.countText.text, today.enabled, bg.Active));
        day.Init(new Item(Coins, 50), 3, 2);
        Assert.Equal((false, false), (today.enabled, bg.Active));

        // With the last argument true, the background is on for day 6 when the current day is 2
        // and off when both are 6.
        day.Init(new Item(Coins, 90), 6, 2, true);
        Assert.True(bg.Active);
        day.Init(new Item(Coins, 90), 6, 6, true);
        Assert.False(bg.Active);
    }
}
