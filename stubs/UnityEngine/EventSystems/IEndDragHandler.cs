// Stand-in for the Unity engine's IEndDragHandler: the host calls OnEndDrag to send the pointer event.
namespace UnityEngine.EventSystems
{
    public interface IEndDragHandler : IEventSystemHandler
    {
        void OnEndDrag(PointerEventData eventData);
    }
}
