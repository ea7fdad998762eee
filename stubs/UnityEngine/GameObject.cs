// Stand-in for the Unity engine's GameObject: a named node holding components, active or not.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal bool m_ActiveSelf = true;

        public GameObject(string name) : this(name, true)
        {
            m_Components.Add(new Transform { m_GameObject = this });
            Engine.Register(this);
        }

        internal GameObject(string name, bool _)
        {
            this.name = name;
        }

        public Transform transform
        {
            get { return (Transform)m_Components[0]; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        /// <summary>
        /// Keeps any int; Unity accepts only layers 0 to 31 and reports an error for others.
        /// </summary>
        public int layer { get; set; }

        public bool activeSelf
        {
            get { return m_ActiveSelf; }
        }

        public bool activeInHierarchy
        {
            get { return m_ActiveSelf && (transform.m_Parent == null || transform.m_Parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value) return;
            ChangeHierarchy(this, () => m_ActiveSelf = value);
        }

        #region Activation

        /// <summary>Applies a change that may turn objects of the tree on or off, then sends the messages Unity sends.</summary>
        internal static void ChangeHierarchy(GameObject root, Action change)
        {
            var tree = root.transform.GetTree();
            var before = new bool[tree.Count];
            for (int i = 0; i < tree.Count; i++) before[i] = tree[i].gameObject.activeInHierarchy;
            change();
            for (int i = 0; i < tree.Count; i++)
            {
                GameObject go = tree[i].gameObject;
                if (before[i] && !go.activeInHierarchy) go.Deactivated();
            }
            RunActivation(root);
        }

        /// <summary>Awake and OnEnable for each behaviour of the active part of the tree that has not had them.</summary>
        internal static void RunActivation(GameObject root)
        {
            foreach (Transform t in root.transform.GetTree())
            {
                GameObject go = t.gameObject;
                if (!go.activeInHierarchy || go.m_Destroyed) continue;
                foreach (Component c in go.m_Components.ToArray())
                {
                    if (c is Behaviour b && go.activeInHierarchy && !b.m_Destroyed) b.Activate();
                }
            }
        }

        private void Deactivated()
        {
            foreach (Component c in m_Components.ToArray())
            {
                if (c is Behaviour b) b.Deactivate();
            }
        }

        #endregion

        #region Components

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            foreach (RequireComponent r in componentType.GetCustomAttributes<RequireComponent>(true))
            {
                foreach (Type req in new[] { r.m_Type0, r.m_Type1, r.m_Type2 })
                {
                    if (req != null && GetComponent(req) == null) AddComponent(req);
                }
            }
            if (componentType == typeof(RectTransform))
            {
                return transform as RectTransform ?? transform.ToRect();
            }
            var c = (Component)Activator.CreateInstance(componentType, true);
            c.m_GameObject = this;
            m_Components.Add(c);
            if (c is Behaviour b && activeInHierarchy) b.Activate();
            return c;
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in m_Components)
            {
                if (type.IsInstanceOfType(c)) return c;
            }
            return null;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in m_Components)
            {
                if (c is T t) return t;
            }
            return default;
        }

        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (Component c in m_Components)
            {
                if (c is T t) list.Add(t);
            }
            return list.ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentInChildren<T>(false);
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            T[] all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default;
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var list = new List<T>();
            foreach (Transform t in transform.GetTree())
            {
                if (includeInactive || t.gameObject.activeInHierarchy) list.AddRange(t.gameObject.GetComponents<T>());
            }
            return list.ToArray();
        }

        public Component[] GetComponentsInChildren(Type type, bool includeInactive)
        {
            var list = new List<Component>();
            foreach (Transform t in transform.GetTree())
            {
                if (!includeInactive && !t.gameObject.activeInHierarchy) continue;
                foreach (Component c in t.gameObject.m_Components)
                {
                    if (type.IsInstanceOfType(c)) list.Add(c);
                }
            }
            return list.ToArray();
        }

        public T GetComponentInParent<T>()
        {
            T[] all = GetComponentsInParent<T>();
            return all.Length > 0 ? all[0] : default;
        }

        public T[] GetComponentsInParent<T>()
        {
            return GetComponentsInParent<T>(false);
        }

        public T[] GetComponentsInParent<T>(bool includeInactive)
        {
            var list = new List<T>();
            for (Transform t = transform; t != null; t = t.m_Parent)
            {
                if (includeInactive || t.gameObject.activeInHierarchy) list.AddRange(t.gameObject.GetComponents<T>());
            }
            return list.ToArray();
        }

        #endregion

        internal override void DestroyNow()
        {
            if (m_Destroyed) return;
            if (transform.m_Parent != null) transform.m_Parent.m_Children.Remove(transform);
            transform.m_Parent = null;
            DestroyTree();
        }

        private void DestroyTree()
        {
            foreach (Transform child in transform.m_Children.ToArray()) child.gameObject.DestroyTree();
            for (int i = m_Components.Count - 1; i >= 0; i--) m_Components[i].DestroyComponent();
            m_Destroyed = true;
            Engine.Unregister(this);
        }
    }
}
