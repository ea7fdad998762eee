/*
 * Window offering to buy the next size of a storage. Show picks the target storage and its
 * entity's game object, then opens the window. TryOpen, OnOpen and LoadItems fill the title, fill
 * bar, text and price list, and OnClose clears the target. The extend button attempts the upgrade
 * and then closes the window. On a shortfall it hands over to Payment with a retry; on success it
 * shows the storage window animating from the old size to the new one.
 */
using System.Collections.Generic;
using Mimenia.SDK;
using Mimenia.SDK.GUI;
using Mimenia.SDK.Items;
using static Mimenia.SDK.Items.PlayerItems;
using Mimenia.SDK.Plugins;
using UnityEngine;
using UnityEngine.UI;

public class UIExtendStorageInterface : WindowBase
{
    [SerializeField] private Button closeButton;
    [SerializeField] private Button extendButton;
    [SerializeField] private SpriteToggle extendButtonTick;
    [SerializeField] private UIValueSlider progressBar;
    [SerializeField] private Text text;
    [SerializeField] private GUIList items;

    [SerializeField, Header("Title")] private Text storeName;

    private Storage TargetStorage;
    private GameObject TargetStorageObject;


    protected override void Awake()
    {
        closeButton.onClick.AddListener(Close);
        extendButton.onClick.AddListener(ExtendStorageButton);
        base.Awake();
    }

    private void ExtendStorageButton()
    {
        ExtendStorage(TargetStorage);
        Close();
    }

    private void ExtendStorage(Storage _storage)
    {
        // Captured before upgrading so the animation can run from the old size to the new one, say
        // from 40 to 50 slots.
        int sizeBefore = _storage.Size;
        if (!_storage.TryUpgrade())
        {
            // The retry lambda captures _storage itself, because the button closes the window
            // right after this and OnClose clears TargetStorage.
            Payment.PurchaseShortage(_storage.UpgradePrice(), StatisticTag.SLOTBUY, () => { ExtendStorage(_storage); }, ShowBank, TargetStorageObject);
            return;
        }
        var storageWindow = UINewStorage.Show(_storage);
        storageWindow.ShowUpdateAnimation(sizeBefore, _storage.Size);
    }

    private void ShowBank()
    {
        UIBank.ShowPage(Player.Current.Items.Gems.id, StatisticTag.SLOTBUY);
    }

    private const string locale_key = "storage_upgrade";

    public static void Show(Storage _storage)
    {
        var window = GUIManager.Instance.GetWindow<UIExtendStorageInterface>();
        window.TargetStorage = _storage;
        // Reset first so that a game object from a previously shown storage does not stay attached
        // to this window.
        window.TargetStorageObject = null;
        if (_storage != null)
        {
            var ent = _storage.Owner.Player.Entities.GetEntity(_storage.StorageName.Tag);
            if (ent != null)
                window.TargetStorageObject = ent.ViewGameObject;
        }

        window.Open();
    }

    public static void Show(Item _itemAdding)
    {
        // Whatever storage GetStorageTight returns is shown; a null result leaves the window
        // unopened, because TryOpen rejects a null target.
        Show(Player.Current.Items.GetStorageTight(_itemAdding.id, _itemAdding.Count));
    }

    public static void Show(IList<Item> _itemsAdding)
    {
        Show(Player.Current.Items.GetStorageTight(_itemsAdding));
    }

    private void LoadItems(bool open = false)
    {
        // Opens when asked or when no target is set, and then closes again if there is still no
        // target.
        if (open || TargetStorage == null)
            Open();
        if (TargetStorage == null)
        {
            Close();
            return;
        }

        items.Clear();

        progressBar.SetWithoutAnimation(TargetStorage.CurrentAmount, TargetStorage.Size);
        text.text = Language.Get(locale_key, TargetStorage.NextSize.ToString());

        int x = 0;

        // Copied into a local so the lambdas reopen this storage even after OnClose has cleared
        // TargetStorage; an open window is reloaded.
        var TS = TargetStorage;
        bool enable = true;

        foreach (var item in TargetStorage.UpgradePrice())
        {
            items.getElement<BuyItemPrefab>(x, true).Init(item,
                () => { Show(TS); LoadItems(); }, StatisticTag.SLOTBUY, TargetStorageObject );
            x++;

            // The tick only shows whether every price item can be paid now. For example, a price
            // of 100 coins and 5 gems with only 3 gems in hand clears it, yet the extend button
            // stays clickable and falls back to Payment.
            if (!Player.Current.Items.CanRemoveItem(item))
            {
                enable = false;
            }
        }

        extendButtonTick.Active = enable;
    }

    protected override bool TryOpen()
    {
        // Opening is refused without a target, so OnOpen can read TargetStorage.StorageName
        // without a null check, and at the last level, where there is no upgrade to buy.
        return TargetStorage != null && TargetStorage.NextSize > TargetStorage.Size;
    }

    public override void OnOpen()
    {
        storeName.text = TargetStorage.StorageName.Text;


        LoadItems();
    }

    public override void OnClose()
    {
        base.OnClose();
        TargetStorage = null;
    }
}
