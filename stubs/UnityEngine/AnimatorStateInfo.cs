// Stand-in for the Unity engine's AnimatorStateInfo: the state an Animator plays, 1 s long.
namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        internal string m_Name;
        internal float m_NormalizedTime;

        public float length
        {
            get { return Animator.StateLength; }
        }

        /// <summary>Time since the state began, in lengths: 1.5 is half-way through the second loop.</summary>
        public float normalizedTime
        {
            get { return m_NormalizedTime; }
        }
    }
}
