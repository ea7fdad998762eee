// Stand-in for the Unity engine's Canvas: the root of a UI tree; draws nothing.
namespace UnityEngine
{
    [RequireComponent(typeof(RectTransform))]
    public class Canvas : Behaviour
    {
        public Camera worldCamera { get; set; }
    }
}
