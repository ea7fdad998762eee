// Stand-in for the Unity engine's BaseEventData: the base of event data handed to handlers.
namespace UnityEngine.EventSystems
{
    public class BaseEventData
    {
    }
}
