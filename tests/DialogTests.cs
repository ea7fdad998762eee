/*
 * Checks UIDialog: buttons built from ButtonInfo entries, the close button, item rows showing
 * counts or held over needed, and dialogs queued behind another open window. The helpers fetch the
 * dialog from GUIManager, and its buttons, afresh on each call, so they reflect whatever dialog is
 * shown at that moment.
 */
using System.Collections.Generic;
using Mimenia.SDK.GUI;
using Mimenia.SDK.Items;
using UnityEngine.UI;
using Xunit;

public class DialogTests
{
    static UIDialog Dialog
    {
        get { return GUIManager.Instance.GetWindow<UIDialog>(); }
    }

    static List<UIDialogButton> Buttons()
    {
        // Buttons come in child order, which matches the order of the ButtonInfo arguments.
        return new List<UIDialogButton>(Dialog.Buttons.GetComponentsInChildren<UIDialogButton>());
    }

    [Fact]
    public void PressRunsItsActionAndCloseRunsOnlyCallOnClose()
    {
        Town.Start();
        var log = new List<string>();

        UIDialog.Show("title", "text", new UIDialog.ButtonInfo("ok", () => log.Add("ok")),
            new UIDialog.ButtonInfo("later", () => log.Add("later"), UIDialog.ButtonType.Red, true));
        Assert.True(Dialog.IsOpened);
        Assert.Equal(("title", "text"), (Dialog.TitleText.text, Dialog.DialogText.text));
        Assert.Equal(new[] { "ok", "later" }, Buttons().ConvertAll(b => b.Text.text));
        // A red button gets the dialog's third button sprite.
        Assert.Same(Dialog.ButtonSprites[2], Buttons()[1].Image.sprite);

        // Pressing ok closes the dialog and runs only ok's action; the final true of the second
        // button does not make its action run here.
        Buttons()[0].Button.onClick.Invoke();
        Assert.False(Dialog.IsOpened);
        Assert.Equal(new[] { "ok" }, log);

        UIDialog.Show("title", "text", new UIDialog.ButtonInfo("ok", () => log.Add("ok")),
            new UIDialog.ButtonInfo("later", () => log.Add("later"), UIDialog.ButtonType.Red, true));
        ((Button) Dialog.Get("closeButton")).onClick.Invoke();
        Assert.False(Dialog.IsOpened);
        Assert.Equal(new[] { "ok", "later" }, log);
    }

    [Fact]
    public void ItemsShowCountsOrHeldOverNeeded()
    {
        Town.Start();
        var items = new List<Item> { new Item(4, 10), new Item(1, 5) };
        // The list is fetched once and read after both shows, so both shows fill the same GUIList.
        var list = (GUIList) Dialog.Get("itemsList");

        UIDialog.Show("need", "text", items, new UIDialog.ButtonInfo("ok"));
        var rows = list.GetComponentsInChildren<ItemPrefab>();
        // Without the flag the rows show the needed counts, in list order.
        Assert.Equal(new[] { "10", "5" }, System.Array.ConvertAll(rows, r => r.countText.text));

        Dialog.Close();
        // With true the row shows what the player holds over what is needed: 6 of item 4 are held
        // at start, hence 6/10.
        UIDialog.Show("need", "text", items.GetRange(0, 1), true, new UIDialog.ButtonInfo("ok"));
        rows = list.GetComponentsInChildren<ItemPrefab>();
        Assert.Equal(new[] { "6/10" }, System.Array.ConvertAll(rows, r => r.countText.text));
        Assert.Equal(4, rows[0].ItemId);
    }

    [Fact]
    public void QueuedDialogWaitsForTheOpenWindow()
    {
        Town.Start();
        var bank = GUIManager.Instance.OpenWindow<UIBank>();

        UIDialog.ShowQueued("later", "text", new UIDialog.ButtonInfo("ok"));
        UIDialog.ShowQueued("next", "text", new UIDialog.ButtonInfo("ok"));
        UIDialog.ShowQueued("last", "text", new List<Item> { new Item(4, 1) }, new UIDialog.ButtonInfo("ok"));
        // While the bank is open, the queued dialogs wait.
        Assert.False(Dialog.IsOpened);
        Assert.True(GUIManager.Instance.AnyWindowsOpened(true));

        bank.Close();
        // Closing the bank opens the first queued dialog, and each button press then moves on to
        // the next, in the order they were queued.
        Assert.True(Dialog.IsOpened);
        Assert.Equal("later", Dialog.TitleText.text);

        Buttons()[0].Button.onClick.Invoke();
        Assert.Equal("next", Dialog.TitleText.text);
        Buttons()[0].Button.onClick.Invoke();
        Assert.True(Dialog.IsOpened);
        Assert.Equal("last", Dialog.TitleText.text);
    }
}
