// Stand-in for the Unity engine's IPointerDownHandler: the host calls OnPointerDown to send the pointer event.
namespace UnityEngine.EventSystems
{
    public interface IPointerDownHandler : IEventSystemHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }
}
