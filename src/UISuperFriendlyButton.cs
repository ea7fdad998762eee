using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The button of one Facebook quest: its gems, its name, and a mark once the quest is done.
/// </summary>
public class UISuperFriendlyButton : MonoBehaviour
{
    /// <summary>
    /// The quest's number, from 1.
    /// </summary>
    [SerializeField] private int quest;
    [SerializeField] private Button button;
    [SerializeField] private Text gemsText;
    [SerializeField] private Text nameText;
    [SerializeField] private GameObject doneMark;

    public void Init(Action<int> _onClick, int _gems, string _name)
    {
        gemsText.text = _gems.ToString();
        nameText.text = _name;
        doneMark.SetActive(UISuperFriendly.QuestStage >= quest);
        button.onClick.RemoveAllListeners();
        button.onClick.AddListener(() => _onClick(quest));
    }
}
