// Stand-in for the Unity engine's UIBehaviour: the base of UI components, on a RectTransform.
namespace UnityEngine.EventSystems
{
    [RequireComponent(typeof(RectTransform))]
    public class UIBehaviour : MonoBehaviour
    {
    }
}
