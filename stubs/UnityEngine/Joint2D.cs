// Stand-in for the Unity engine's Joint2D: the base of 2D joints.
namespace UnityEngine
{
    public class Joint2D : Behaviour
    {
    }
}
