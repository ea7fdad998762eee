using Mimenia.SDK;
using Mimenia.SDK.GUI;
using Mimenia.SDK.Tools;
using Mimenia.SDK.Entities;
using Mimenia.SDK.Items;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Hint over a recipe icon: what it makes, from what, and how long it takes.
/// </summary>
public class UIReceipeHint : WindowBase
{
    [SerializeField] protected Text nameText;
    [SerializeField] protected Text timeText;
    [SerializeField] protected GUIList componentsList;

    public void Init(ItemCraftData _receipe)
    {
        if (_receipe == null || !Open()) return;

        nameText.text = _receipe.Item.Data.name.Localize();
        timeText.text = Clocks.SecToTime(_receipe.Time);
        componentsList.Clear(0);
        for (int i = 0; i < _receipe.Components.Count; i++)
        {
            (componentsList.getElement(i, true) as ItemPrefab).Init(_receipe.Components[i]);
        }
    }
}
