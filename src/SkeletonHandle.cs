/*
 * Entity view that loads a skeleton data asset from entity data.
 */
using Mimenia.SDK;
using Mimenia.SDK.Entities;
using UnityEngine;

public class SkeletonHandle : MonoBehaviour, IEntityView
{
    public SkeletonAnimation Skeleton;

    private void Reset()
    {
        Skeleton = GetComponent<SkeletonAnimation>();
    }

    public void Init(EntityBase _base, EntityData _data)
    {
        // The value is read under key "skel" with null as fallback; Reset then rebuilds the
        // skeleton from it.
        Skeleton.skeletonDataAsset = _FilterValuesHelper.GetValue<SkeletonDataAsset>(_data, "skel", null);
        Skeleton.Reset();
    }
}
