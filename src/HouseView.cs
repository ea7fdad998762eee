/*
 * Entity view that sets a sprite from entity data, or from the builder's target entity when the
 * entity is an EntityBuilder.
 */
using Mimenia.SDK.Entities;
using UnityEngine;

public class HouseView : MonoBehaviour, IEntityView
{
    [SerializeField] private SpriteRenderer TargetImage;

    public void SetImage(Sprite _sprite)
    {
        if (TargetImage != null)
            TargetImage.sprite = _sprite;
    }

    /// <summary>
    /// A negative x scale mirrors the sprite horizontally.
    /// </summary>
    public void SetFlip(bool _isFlipped)
    {
        if (TargetImage != null)
            TargetImage.transform.localScale = _isFlipped ? new Vector3(-1f, 1f, 1f) : Vector3.one;
    }

    public void Init(EntityBase _base, EntityData _data)
    {
        if (!(_base is EntityBuilder))
        {
            SetImage(_data.icon);
        }
        else
        {
            var builder = (EntityBuilder) _base;
            SetImage(builder.Entity.icon);
        }
    }
}
