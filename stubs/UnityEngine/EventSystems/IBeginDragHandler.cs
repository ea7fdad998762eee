// Stand-in for the Unity engine's IBeginDragHandler: the host calls OnBeginDrag to send the pointer event.
namespace UnityEngine.EventSystems
{
    public interface IBeginDragHandler : IEventSystemHandler
    {
        void OnBeginDrag(PointerEventData eventData);
    }
}
