// Stand-in for the Unity engine's IDragHandler: the host calls OnDrag to send the pointer event.
namespace UnityEngine.EventSystems
{
    public interface IDragHandler : IEventSystemHandler
    {
        void OnDrag(PointerEventData eventData);
    }
}
