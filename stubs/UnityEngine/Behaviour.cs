// Stand-in for the Unity engine's Behaviour: a component that can be enabled and gets Unity's messages.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Every Behaviour here, not only scripts, is sent Awake, OnEnable, OnDisable and OnDestroy by
    /// reflection through Engine; Unity sends such messages only to MonoBehaviour scripts.
    /// </summary>
    public class Behaviour : Component
    {
        private bool m_Enabled = true;
        [NonSerialized]
        internal bool m_Awoken;
        [NonSerialized]
        internal bool m_Started;
        [NonSerialized]
        internal bool m_Live;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                if (!m_Awoken || m_Destroyed || !gameObject.activeInHierarchy) return;
                if (value) Activate();
                else
                {
                    m_Live = false;
                    Engine.SendMessage(this, "OnDisable");
                }
            }
        }

        public bool isActiveAndEnabled
        {
            get { return m_Enabled && gameObject.activeInHierarchy; }
        }

        /// <summary>Awake once, then OnEnable if enabled; the behaviour then takes part in frames.</summary>
        internal void Activate()
        {
            if (!m_Awoken)
            {
                m_Awoken = true;
                Engine.Track(this);
                Engine.SendMessage(this, "Awake");
            }
            if (m_Enabled && !m_Live && !m_Destroyed && gameObject.activeInHierarchy)
            {
                m_Live = true;
                Engine.SendMessage(this, "OnEnable");
            }
        }

        internal void Deactivate()
        {
            Engine.StopCoroutines(this);
            if (!m_Live) return;
            m_Live = false;
            Engine.SendMessage(this, "OnDisable");
        }

        internal override void DestroyComponent()
        {
            Deactivate();
            if (m_Awoken) Engine.SendMessage(this, "OnDestroy");
            m_Destroyed = true;
        }
    }
}
