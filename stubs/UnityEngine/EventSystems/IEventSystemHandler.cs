// Stand-in for the Unity engine's IEventSystemHandler: the base of the pointer handler interfaces.
namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler
    {
    }
}
