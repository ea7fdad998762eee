// Stand-in for the Unity engine's UnityEvent: listeners added at run time, called in order by Invoke.
using System;

namespace UnityEngine.Events
{
    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call)
        {
            m_Calls.Add(call);
        }

        public void Invoke()
        {
            foreach (UnityAction call in m_Calls.ToArray()) call();
        }
    }
}
