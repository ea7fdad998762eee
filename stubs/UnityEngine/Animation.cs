// Stand-in for the Unity engine's (legacy) Animation: records the clip it was told to play.
using System.Collections;

namespace UnityEngine
{
    public class Animation : Behaviour, IEnumerable
    {
        private string m_Clip;

        public bool Play(string animation)
        {
            m_Clip = animation;
            return true;
        }

        public bool IsPlaying(string name)
        {
            return m_Clip == name;
        }

        public IEnumerator GetEnumerator()
        {
            return new object[0].GetEnumerator();
        }
    }
}
