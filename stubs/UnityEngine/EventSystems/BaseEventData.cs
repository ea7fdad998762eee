// Stand-in for the Unity engine's BaseEventData: the base of event data handed to handlers.
namespace UnityEngine.EventSystems
{
    public class BaseEventData
    {
        public bool used { get; private set; }

        public void Use()
        {
            used = true;
        }
    }
}
