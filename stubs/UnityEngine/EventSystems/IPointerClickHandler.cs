// Stand-in for the Unity engine's IPointerClickHandler: the host calls OnPointerClick to send the pointer event.
namespace UnityEngine.EventSystems
{
    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }
}
