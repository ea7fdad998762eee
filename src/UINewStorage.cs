using System;
using System.Collections;
using Mimenia.SDK;
using Mimenia.SDK.GUI;
using Mimenia.SDK.Items;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows a storage after its upgrade, counting its size up from the old one.
/// </summary>
public class UINewStorage : WindowBase
{
    [SerializeField] private Button closeButton;
    [SerializeField] private Text storeName;
    [SerializeField] private Text sizeText;
    [SerializeField] private GUIList itemsList;

    private const float countTime = 1f;

    private Storage storage;

    protected override void Awake()
    {
        closeButton.onClick.AddListener(Close);
        base.Awake();
    }

    public event Action OnThisClosed;

    public static UINewStorage Show(Storage storage)
    {
        var window = GUIManager.Instance.GetWindow<UINewStorage>();
        window.storage = storage;
        window.Open();
        return window;
    }

    /// <summary>
    /// Opens the player's storage as a picker for _item: tapping a stored good selects it in the
    /// UILoadGoods inside, whose send writes the good and its count into _item.
    /// </summary>
    public static void GetItem(Item _item, Action _onSelected, Action _onCanceled = null, Func<ItemData, int> _itemLimiter = null,
        Func<Item, Item> _priceCalculator = null, Func<ItemData, Item, int> _loadedCount = null)
    {
        Show(new Storage(Player.Current.Items));
        UILoadGoods.Instance.Init(_item, _onSelected, _onCanceled, _itemLimiter, _priceCalculator, _loadedCount);
    }

    public override void OnOpen()
    {
        storeName.text = storage.StorageName.Text;
        sizeText.text = storage.Size.ToString();
        ShowItems();
    }

    /// <summary>
    /// A row for each good held; tapping it selects the good in the UILoadGoods.
    /// </summary>
    private void ShowItems()
    {
        itemsList.Clear();
        foreach (var item in storage.Owner.All())
        {
            var data = item.Data;
            if (data.Category <= ItemCategory.HardCurrency)
                continue;
            var row = itemsList.GetItem<ItemPrefab>(item, true);
            row.Init(item.id, item.Count.ToString());
            var button = row.GetComponent<Button>();
            button.onClick.RemoveAllListeners();
            button.onClick.AddListener(() => UILoadGoods.Instance.SelectItem(data));
        }
    }

    public override void OnClose()
    {
        if (OnThisClosed != null)
            OnThisClosed();
    }

    public void ShowUpdateAnimation(int _from, int _to)
    {
        StartCoroutine(CountUp(_from, _to));
    }

    private IEnumerator CountUp(int _from, int _to)
    {
        for (float t = 0f; t < countTime; t += Time.deltaTime)
        {
            sizeText.text = Mathf.RoundToInt(Mathf.Lerp(_from, _to, t / countTime)).ToString();
            yield return null;
        }
        sizeText.text = _to.ToString();
    }
}
