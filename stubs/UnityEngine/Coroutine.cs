// Stand-in for the Unity engine's Coroutine: a running IEnumerator that the frame loop resumes.
using System;
using System.Collections;

namespace UnityEngine
{
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour m_Owner;
        internal readonly IEnumerator m_Routine;
        internal bool m_Done;
        private object m_Wait;
        private double m_ResumeTime;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            m_Owner = owner;
            m_Routine = routine;
        }

        internal void Stop()
        {
            m_Done = true;
        }

        /// <summary>Whether what the routine last yielded is over.</summary>
        internal bool IsReady()
        {
            switch (m_Wait)
            {
                case WaitForSeconds _:
                    return Time.s_Time >= m_ResumeTime - 1e-5;
                case Coroutine c:
                    return c.m_Done;
                case WWW w:
                    w.Wait();
                    return true;
                // Any other yielded value, such as an AsyncOperation, counts as over at once here,
                // whereas Unity waits for an AsyncOperation to finish.
                default:
                    return true;
            }
        }

        internal void MoveNext()
        {
            bool more;
            try
            {
                more = m_Routine.MoveNext();
            }
            catch (Exception e)
            {
                m_Done = true;
                Engine.LogException(e);
                return;
            }
            if (m_Done) return;
            if (!more)
            {
                m_Done = true;
                return;
            }
            m_Wait = m_Routine.Current;
            if (m_Wait is WaitForSeconds w) m_ResumeTime = Time.s_Time + w.m_Seconds;
            else if (m_Wait is IEnumerator nested) m_Wait = Engine.StartCoroutine(m_Owner, nested);
        }
    }
}
