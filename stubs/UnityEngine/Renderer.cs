// Stand-in for the Unity engine's Renderer: draws nothing; keeps enabled and material.
namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;

        public Material material { get; set; }
    }
}
