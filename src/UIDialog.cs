/*
 * A dialog window opened through GUIManager, with a title, body text, an optional list of items
 * and one button for each ButtonInfo. The static Show overloads open the window and call Init to
 * fill it, and ShowQueued puts Show into GUIManager's queue instead of running it at once. Each
 * button clears the pending onClose actions, runs its own handler, then closes the window. Buttons
 * flagged CallOnClose also add their handler to onClose, so closing through closeButton runs those
 * handlers in OnClose.
 */
using UnityEngine;
using UnityEngine.UI;
using Mimenia.SDK.GUI;
using System.Collections.Generic;
using System;
using Mimenia.SDK.Items;

public class UIDialog : WindowBase
{
    /// <summary>
    /// Indexed by ButtonType value (Default 0, Blue 1, Red 2), so it needs at least three sprites.
    /// </summary>
    [HideInInspector]
    public Sprite[] ButtonSprites;
    public Text TitleText, DialogText;
    public GroupLayoutPool Buttons;
    [SerializeField]
    protected GUIList itemsList;

    [SerializeField]
    private Button closeButton;

    public enum ButtonType
    {
        Default,
        Blue,
        Red
    }

    public struct ButtonInfo
    {
        public string Text;
        public UnityEngine.Events.UnityAction OnPressed;
        public ButtonType Type;
        /// <summary>
        /// When true, OnPressed also runs if the dialog is closed without pressing any button.
        /// </summary>
        public bool CallOnClose;

        public ButtonInfo(string _text, UnityEngine.Events.UnityAction _onPressed= null, ButtonType _type = ButtonType.Default, bool _callOnClose = false)
        {
            Text = _text;
            OnPressed = _onPressed;
            Type = _type;
            CallOnClose = _callOnClose;
        }
    };

    private Action onClose;

    private void Init(string _title, string _dialog, IList<Item> _items, bool _showNeedCount, params ButtonInfo[] _buttons)
    {
        TitleText.text = _title;
        DialogText.text = _dialog;
        itemsList.Clear();
        if (_items != null)
        {
            for (int i = 0; i < _items.Count; i++)
            {
                var item = (ItemPrefab)itemsList.getElement(i, true);
                // With _showNeedCount the item prefab gets the whole Item; otherwise it gets only
                // the id and the count as text.
                if(_showNeedCount)
                {
                    item.Init(_items[i]);
                }
                else
                {
                    item.Init(_items[i].id, _items[i].Count.ToString());
                }
            }
        }
        Buttons.Clear();
        for (int i = 0; i < _buttons.Length; i++)
        {
            var button = Buttons.getElement(i, true, true).GetComponent<UIDialogButton>();
            // Copied into a local declared inside the loop body, so each lambda captures this
            // button's info and not a shared loop variable.
            var bI = _buttons[i];
            if (bI.CallOnClose && bI.OnPressed != null)
            {
                onClose += () => { bI.OnPressed(); };
            }
            button.Button.onClick.RemoveAllListeners();
            // UnityEvent listeners run in the order they are added. Clearing onClose first keeps a
            // pressed button from also firing the CallOnClose handlers when Close reaches OnClose.
            // The button's own handler runs next, and Close runs last.
            button.Button.onClick.AddListener(() => { onClose = null; });
            if (bI.OnPressed != null) button.Button.onClick.AddListener(bI.OnPressed);
            button.Button.onClick.AddListener(() => { Close(); });
            button.Image.sprite = ButtonSprites[(int)bI.Type];
            button.Text.text = bI.Text;
        }

        // Listeners are removed first so repeated Init calls on a reused window do not stack close
        // handlers.
        closeButton.onClick.RemoveAllListeners();
        closeButton.onClick.AddListener(() => { Close(); });
    }

    public override void OnClose()
    {
        // Runs the collected CallOnClose handlers, then clears them so they cannot run again on a
        // later opening.
        onClose.Execute();
        onClose = null;
        closeButton.onClick.RemoveAllListeners();
    }

    public static void Show(string _title, string _dialog, params ButtonInfo[] _buttons)
    {
        GUIManager.Instance.OpenWindow<UIDialog>().Init(_title, _dialog, null, false, _buttons);
    }

    public static void Show(string _title, string _dialog, IList<Item> _items, params ButtonInfo[] _buttons)
    {
        var window = GUIManager.Instance.OpenWindow<UIDialog>();
        // Unlike the first overload, Init runs only if OpenWindow left the window open.
        if(window.IsOpened) window.Init(_title, _dialog, _items, false, _buttons);
    }

    public static void Show(string _title, string _dialog, IList<Item> _items, bool _showNeedCount, params ButtonInfo[] _buttons)
    {
        var window = GUIManager.Instance.OpenWindow<UIDialog>();
        if(window.IsOpened) window.Init(_title, _dialog, _items, _showNeedCount, _buttons);
    }

    public static void ShowQueued(string _title, string _dialog, params ButtonInfo[] _buttons)
    {
        GUIManager.Instance.CallInQueue(() => { Show(_title, _dialog, _buttons); },false,false,false);
    }

    public static void ShowQueued(string _title, string _dialog, IList<Item> _items, params ButtonInfo[] _buttons)
    {
        GUIManager.Instance.CallInQueue(() => { Show(_title, _dialog, _items, _buttons); },false,false,false);
    }
}
