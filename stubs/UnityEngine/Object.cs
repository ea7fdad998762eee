// Stand-in for the Unity engine's Object: Unity's null rule, names, Destroy and Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        [NonSerialized]
        internal bool m_Destroyed;
        private string m_Name;

        public string name
        {
            get { return this is Component c ? c.gameObject.m_Name : m_Name; }
            set
            {
                if (this is Component c) c.gameObject.m_Name = value;
                else m_Name = value;
            }
        }

        public HideFlags hideFlags { get; set; }

        internal static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.m_Destroyed;
        }

        public static bool operator ==(Object x, Object y)
        {
            bool xNull = IsNull(x);
            bool yNull = IsNull(y);
            if (xNull || yNull) return xNull && yNull;
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y)
        {
            return !(x == y);
        }

        public static implicit operator bool(Object exists)
        {
            return !IsNull(exists);
        }

        public override bool Equals(object other)
        {
            return other is Object o ? this == o : other == null && IsNull(this);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override string ToString()
        {
            return IsNull(this) ? "null" : name + " (" + GetType().FullName + ")";
        }

        #region Destroy

        public static void Destroy(Object obj)
        {
            Destroy(obj, 0f);
        }

        /// <summary>Destroys now, or after t seconds of game time.</summary>
        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj)) return;
            // A zero or negative delay destroys the object before this call returns. Unity always
            // puts destruction off until after the current Update loop.
            if (t > 0f) Engine.DestroyLater(obj, t);
            else obj.DestroyNow();
        }

        public static void DestroyImmediate(Object obj)
        {
            if (IsNull(obj)) return;
            obj.DestroyNow();
        }

        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
        {
            // allowDestroyingAssets is ignored here. In Unity it decides whether an asset may be
            // destroyed.
            DestroyImmediate(obj);
        }

        internal virtual void DestroyNow()
        {
            m_Destroyed = true;
        }

        #endregion

        #region Instantiate

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Clone(original, null);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)Clone(original, parent);
        }

        private static Object Clone(Object original, Transform parent)
        {
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                // An object that is neither a GameObject nor a Component gets a shallow copy here,
                // so it shares its arrays, lists and nested class instances with the original.
                // Unity's Instantiate gives the copy its own serialized data.
                var plain = (Object)original.MemberwiseClone();
                plain.m_Name = original.m_Name + "(Clone)";
                return plain;
            }

            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject copy = CopyTree(source, map);
            foreach (var pair in map)
            {
                if (pair.Key is Component c) CopyFields(c, (Component)pair.Value, map);
            }
            copy.m_Name = source.m_Name + "(Clone)";
            Transform tr = copy.transform;
            tr.m_Parent = null;
            if (parent != null) tr.SetParentRaw(parent, false);
            if (parent == null)
            {
                tr.position = source.transform.position;
                tr.rotation = source.transform.rotation;
            }
            foreach (var go in copy.transform.GetTree()) Engine.Register(go.gameObject);
            GameObject.RunActivation(copy);
            return original is GameObject ? copy : (Object)map[original];
        }

        private static GameObject CopyTree(GameObject source, Dictionary<object, object> map)
        {
            var copy = new GameObject(source.m_Name, false);
            copy.m_ActiveSelf = source.m_ActiveSelf;
            copy.layer = source.layer;
            map[source] = copy;
            foreach (Component c in source.m_Components)
            {
                var cc = (Component)Activator.CreateInstance(c.GetType(), true);
                cc.m_GameObject = copy;
                copy.m_Components.Add(cc);
                map[c] = cc;
            }
            foreach (Transform child in source.transform.m_Children) CopyTree(child.gameObject, map);
            return copy;
        }

        private static void CopyFields(Component from, Component to, Dictionary<object, object> map)
        {
            Assembly stubs = typeof(Object).Assembly;
            for (Type t = from.GetType(); t != typeof(Object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsDefined(typeof(NonSerializedAttribute)) || f.IsInitOnly || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    if (t.Assembly != stubs && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    f.SetValue(to, Remap(f.GetValue(from), map));
                }
            }
        }

        private static object Remap(object value, Dictionary<object, object> map)
        {
            if (value == null) return null;
            if (map.TryGetValue(value, out object mapped)) return mapped;
            // A UnityEvent field comes out as a new, empty instance here. Unity's Instantiate
            // copies the event's persistent listeners.
            if (value is Events.UnityEventBase) return Activator.CreateInstance(value.GetType());
            if (value is Array array)
            {
                var copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
                return copy;
            }
            Type type = value.GetType();
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value) list.Add(Remap(item, map));
                return list;
            }
            // A [Serializable] plain class is copied by value, as Unity's serializer does.
            if (type.IsClass && type.IsSerializable && type != typeof(string) && !(value is Object) && !(value is Delegate))
            {
                object copy = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
                for (Type t = type; t != typeof(object); t = t.BaseType)
                {
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (!f.IsDefined(typeof(NonSerializedAttribute))) f.SetValue(copy, Remap(f.GetValue(value), map));
                    }
                }
                return copy;
            }
            return value;
        }

        #endregion
    }
}
