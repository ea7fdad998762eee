// Stand-in for the Unity engine's IPointerUpHandler: the host calls OnPointerUp to send the pointer event.
namespace UnityEngine.EventSystems
{
    public interface IPointerUpHandler : IEventSystemHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }
}
