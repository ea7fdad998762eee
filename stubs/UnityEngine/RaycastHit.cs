// Stand-in for the Unity engine's RaycastHit: the collider hit and how far along the ray.
namespace UnityEngine
{
    public struct RaycastHit
    {
        public Collider collider { get; internal set; }

        public float distance { get; internal set; }
    }
}
