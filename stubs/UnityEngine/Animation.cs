// Stand-in for the Unity engine's (legacy) Animation: plays nothing.
namespace UnityEngine
{
    public class Animation : Behaviour
    {
        public bool Play(string animation)
        {
            return true;
        }
    }
}
