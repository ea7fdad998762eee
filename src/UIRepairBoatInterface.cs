/*
 * Shows a window listing the goods a boat repair needs, with a localized title and question and an
 * upgrade button. Set opens the window, stores the needs and the callback and fills one list
 * element per needed item; the static Show methods fetch the window from the GUI manager and call
 * Set. Pressing upgrade runs the callback if one was given, then the overridable Upgrade, which
 * closes the window by default.
 */
using System.Collections;
using System.Collections.Generic;
using Mimenia.SDK;
using Mimenia.SDK.GUI;
using Mimenia.SDK.Items;
using UnityEngine;
using UnityEngine.UI;


public class UIRepairBoatInterface : WindowBase
{
    [SerializeField] protected Button closeButton;
    [SerializeField] protected Button upgradeButton;
    [SerializeField] protected GUIList needsPrefab;
    [SerializeField] protected Text questionText;
    [SerializeField] protected Text titleText;
    protected IList<Item> needs;
    private System.Action onUpgrade;

    public virtual void Upgrade()
    {
        Close();
    }

    protected void Init()
    {
        int index = 0;

        foreach (var need in needs)
        {
            var element = needsPrefab.getElement(index, true) as ItemPrefab;
            element.Init(need);
            index++;
        }
    }

    public void Set(IList<Item> needs, System.Action onUpgrade, int currentLevelBoat = -1)
    {
        Open();
        this.needs = needs;

        this.onUpgrade = onUpgrade;
        Init();
        // The public Set always uses the fixed repair texts; the other one takes title and
        // question keys.
        questionText.text = Language.Get("repair_boat_question");
        titleText.text = Language.Get("repair_boat_title");
    }

    void Set(IList<Item> needs, System.Action onUpgrade, string title, string question)
    {
        Open();
        this.needs = needs;
        this.onUpgrade = onUpgrade;
        Init();
        questionText.text = Language.Get(question);
        titleText.text = Language.Get(title);
    }

    public override void OnOpen()
    {
        // Listeners are added on each open and all removed in OnClose along with the list
        // elements, so they do not pile up between openings.
        closeButton.onClick.AddListener(() => { Close(); });
        upgradeButton.onClick.AddListener(() =>
        {
            if (onUpgrade != null)
            {
                onUpgrade();
            }

            Upgrade();
        });
    }

    public override void OnClose()
    {
        closeButton.onClick.RemoveAllListeners();
        upgradeButton.onClick.RemoveAllListeners();
        needsPrefab.Clear();
    }

    public static void Show(IList<Item> items, System.Action onUpgrade)
    {
        GUIManager.Instance.GetWindow<UIRepairBoatInterface>().Set(items, onUpgrade);
    }

    public static void Show(IList<Item> items, System.Action onUpgrade, string title, string question)
    {
        GUIManager.Instance.GetWindow<UIRepairBoatInterface>().Set(items, onUpgrade, title, question);
    }
}
