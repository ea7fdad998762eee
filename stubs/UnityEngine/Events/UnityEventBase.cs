// Stand-in for the Unity engine's UnityEventBase: the base of UnityEvent, holding runtime listeners.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public abstract class UnityEventBase
    {
        internal readonly List<UnityAction> m_Calls = new List<UnityAction>();

        public void RemoveAllListeners()
        {
            m_Calls.Clear();
        }
    }
}
