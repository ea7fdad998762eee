using System;
using System.Collections;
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

    public override void OnOpen()
    {
        storeName.text = storage.StorageName.Text;
        sizeText.text = storage.Size.ToString();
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
