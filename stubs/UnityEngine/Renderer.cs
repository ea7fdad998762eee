// Stand-in for the Unity engine's Renderer: draws nothing; keeps enabled, material and sorting order.
namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;

        public Material material { get; set; }

        public int sortingOrder { get; set; }
    }
}
