// Stand-in for the Unity engine's ScrollRect: keeps its scroll positions (0..1).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour
    {
        public float horizontalNormalizedPosition { get; set; }
    }
}
