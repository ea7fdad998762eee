using Mimenia.SDK;
using Mimenia.SDK.Entities;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A shop row: a kind's name and its price; a tap closes the shop and starts the kind's placement.
/// </summary>
public class ShopItemPrefab : MonoBehaviour
{
    [SerializeField] protected Text nameText;
    [SerializeField] protected ShopItemDescriptionPrefab priceLine;
    [SerializeField] protected Button button;

    private EntityData entity;

    private void Awake()
    {
        button.onClick.AddListener(Pick);
    }

    public void Init(EntityData _entity, EntityBuildData _pack)
    {
        entity = _entity;
        nameText.text = _entity.name.Localize();
        priceLine.Init(_pack.itemType.icon, _pack.price);
    }

    private void Pick()
    {
        ShopWindow.instance.Close();
        EntityRoadBuilder.CreateDraggable(entity);
    }
}
