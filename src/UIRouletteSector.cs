using Mimenia.SDK.Items;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A sector of the roulette wheel with its prize.
/// </summary>
public class UIRouletteSector : MonoBehaviour
{
    /// <summary>
    /// The sector under the wheel's arrow.
    /// </summary>
    public static UIRouletteSector CurrentlySelected { get; set; }

    public Image icon;
    [SerializeField] private Text countText;

    public Item myItem { get; private set; }

    public void Init(Item _item)
    {
        myItem = _item;
        icon.sprite = _item.Data.icon;
        countText.text = _item.Count.ToString();
    }
}
