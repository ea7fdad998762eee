/*
 * Entity view whose Init does nothing with the entity or data it receives.
 */
using Mimenia.SDK.Entities;
using UnityEngine;

public class EntityGarbageView : MonoBehaviour, IEntityView
{
    public void Init(EntityBase _base, EntityData _data)
    {
    }
}
