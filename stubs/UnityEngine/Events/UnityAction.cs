// Stand-in for the Unity engine's UnityAction: a parameterless callback for UnityEvent.
namespace UnityEngine.Events
{
    public delegate void UnityAction();
}
