// Stand-in for the Unity engine's AnchoredJoint2D: a 2D joint with anchors (not kept).
namespace UnityEngine
{
    public class AnchoredJoint2D : Joint2D
    {
    }
}
