// Stand-in for the Unity engine's Collider: only its enabled switch is kept.
namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
    }
}
