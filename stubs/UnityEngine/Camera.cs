// Stand-in for the Unity engine's Camera: renders nothing; screen and world points are the same.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
    }
}
