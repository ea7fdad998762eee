// Stand-in for the Spine runtime's SkeletonDataAsset: a blank skeleton asset.
using UnityEngine;

public class SkeletonDataAsset : ScriptableObject
{
}
