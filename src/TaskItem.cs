using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One cell of the task panel: a waiting job's icon, an empty slot, or a slot to buy.
/// </summary>
public class TaskItem : MonoBehaviour
{
    [SerializeField] protected Image icon;
    [SerializeField] protected Button buyButton;
    [SerializeField] protected Text priceText;

    public void Init(Sprite _icon)
    {
        icon.sprite = _icon;
        icon.enabled = _icon != null;
        buyButton.gameObject.SetActive(false);
    }

    public void Init(Action _onBuy, int _price)
    {
        icon.enabled = false;
        priceText.text = _price.ToString();
        buyButton.gameObject.SetActive(true);
        buyButton.onClick.RemoveAllListeners();
        buyButton.onClick.AddListener(() => _onBuy());
    }
}
