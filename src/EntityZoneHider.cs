/*
 * Hides a map object until the area under its bounds' center is unlocked and then destroys it, and
 * makes the object unclickable at init.
 */
using UnityEngine;
using Mimenia.SDK.Entities;
using Mimenia.SDK.Tools;


[HideEntities]
public class EntityZoneHider : EntityBase
{
    private Area Owner;

    protected override void Init()
    {
        GetData<ComponentMapObjectData>().IsClickableSet(this, false, 5);
        // Without bounds no area is found and unlocking never removes it.
        if (!ComponentMapObject.GetBounds(this).HasValue)
            return;
        Owner = AreaManager.FindArea(ComponentMapObject.GetBounds(this).Value.center);
        Owner.OnUnlocked += Suicide;
    }

    private void Suicide(bool _b)
    {
        // Only an unlock with true removes it, after the handler is detached.
        if (!_b)
            return;
        Owner.OnUnlocked -= Suicide;
        Destroy();
    }
}
