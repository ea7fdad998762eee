// Stand-in for the Unity engine's PointerEventData: a tap or drag the host builds and hands to a handler.
namespace UnityEngine.EventSystems
{
    public class PointerEventData : BaseEventData
    {
        /// <summary>Where the pointer is now, in screen pixels.</summary>
        public Vector2 position { get; set; }

        /// <summary>Where the pointer went down.</summary>
        public Vector2 pressPosition { get; set; }
    }
}
