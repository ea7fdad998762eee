/*
 * Set must run before the window is used. It stores the items, callbacks, statistic tag and view
 * object, fills the localized title and text and one ItemPrefab row per item, then rewires both
 * buttons. Both buttons close the window before any callback runs.
 */
using System;
using System.Collections.Generic;
using Mimenia.SDK;
using Mimenia.SDK.GUI;
using Mimenia.SDK.Items;
using Mimenia.SDK.Plugins;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Asks the player to pay a list of items; OK pays them (buying what is short) and runs the
/// callback, cancel runs the other one.
/// </summary>
public class UIDefaultNeedItem : WindowBase
{
    [SerializeField] protected Text titleText;
    [SerializeField] protected Text descriptionText;
    [SerializeField] protected GUIList itemsList;
    [SerializeField] protected Button okButton;
    [SerializeField] protected Button cancelButton;

    private IList<Item> items;
    private Action onAccept;
    private Action onDecline;
    private StatisticTag tag;
    private GameObject viewObject;

    public void Set(IList<Item> _items, Action _onAccept, Action _onDecline, string _title, string _text, StatisticTag _tag, GameObject _viewObject)
    {
        items = _items;
        onAccept = _onAccept;
        onDecline = _onDecline;
        tag = _tag;
        viewObject = _viewObject;
        titleText.text = _title.Localize();
        descriptionText.text = _text.Localize();

        itemsList.Clear(0);
        for (int i = 0; i < items.Count; i++)
        {
            (itemsList.getElement(i, true) as ItemPrefab).Init(items[i]);
        }

        // Removing old listeners first means a second call to Set on the same window does not make
        // one click run Accept twice.
        okButton.onClick.RemoveAllListeners();
        okButton.onClick.AddListener(Accept);
        cancelButton.onClick.RemoveAllListeners();
        cancelButton.onClick.AddListener(Decline);
    }

    void Accept()
    {
        Close();
        // The lambdas read onAccept and onDecline when Payment calls back, not now, so a later Set
        // before payment ends changes which callbacks run.
        Payment.Pay(items, tag, () => onAccept.Execute(), () => onDecline.Execute(), viewObject);
    }

    void Decline()
    {
        Close();
        onDecline.Execute();
    }
}
