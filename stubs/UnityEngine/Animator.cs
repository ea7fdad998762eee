// Stand-in for the Unity engine's Animator: remembers the state it was told to play and its parameters.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        /// <summary>Every state lasts this long, in seconds.</summary>
        internal const float StateLength = 1f;

        private readonly Dictionary<int, bool> m_Bools = new Dictionary<int, bool>();
        private string m_State = "";
        private float m_StateTime;
        private float m_Offset;

        public float speed { get; set; } = 1f;

        public static int StringToHash(string name)
        {
            unchecked
            {
                int hash = (int)2166136261;
                foreach (char c in name) hash = (hash ^ c) * 16777619;
                return hash;
            }
        }

        public void Play(string stateName)
        {
            Play(stateName, -1, 0f);
        }

        public void Play(string stateName, int layer)
        {
            Play(stateName, layer, 0f);
        }

        public void Play(string stateName, int layer, float normalizedTime)
        {
            m_State = stateName;
            m_StateTime = Time.time;
            m_Offset = normalizedTime;
        }

        /// <summary>
        /// Switches to the new state at once, ignoring the duration; Unity blends into the new
        /// state over that time.
        /// </summary>
        public void CrossFade(string stateName, float normalizedTransitionDuration)
        {
            Play(stateName);
        }

        public void CrossFadeInFixedTime(string stateName, float fixedTransitionDuration)
        {
            Play(stateName);
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            // Derived from the time since Play, so changing speed rescales time already spent;
            // Unity instead advances each frame at that frame's speed.
            return new AnimatorStateInfo { m_Name = m_State, m_NormalizedTime = m_Offset + (Time.time - m_StateTime) * speed / StateLength };
        }

        /// <summary>Every state exists here.</summary>
        public bool HasState(int layerIndex, int stateID)
        {
            return true;
        }

        public void SetBool(string name, bool value)
        {
            SetBool(StringToHash(name), value);
        }

        public void SetBool(int id, bool value)
        {
            m_Bools[id] = value;
        }

        /// <summary>Reads a bool or a trigger; a trigger stays set once set, as no transition consumes it here.</summary>
        public bool GetBool(string name)
        {
            return m_Bools.TryGetValue(StringToHash(name), out bool v) && v;
        }

        public void SetTrigger(string name)
        {
            SetTrigger(StringToHash(name));
        }

        public void SetTrigger(int id)
        {
            m_Bools[id] = true;
        }
    }
}
