// Stand-in for the Spine runtime's SkeletonAnimation: shows a skeleton asset; draws nothing.
using UnityEngine;

public class SkeletonAnimation : MonoBehaviour
{
    public SkeletonDataAsset skeletonDataAsset;

    /// <summary>True after Reset when a skeleton asset is set.</summary>
    public bool valid;

    /// <summary>Rebuilds the skeleton from skeletonDataAsset.</summary>
    public void Reset()
    {
        valid = skeletonDataAsset != null;
    }
}
