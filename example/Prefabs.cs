using System;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// The host's part for what prefabs would hold: a behaviour on a new object whose empty inspector fields of
/// objects and components each get a new child object holding them (the game's own behaviours filled alike).
/// </summary>
public static class Prefabs
{
    /// <summary>
    /// _wire sets what the filling leaves empty, before Awake runs; a window is hidden after its Awake.
    /// </summary>
    public static T Make<T>(Transform _parent, Action<T> _wire = null, string _name = null) where T : Component
    {
        var go = new GameObject(_name ?? typeof(T).Name);
        go.SetActive(false);
        if (_parent != null)
            go.transform.SetParent(_parent, false);
        T component = go.AddComponent<T>();
        Fill(component, 0);
        if (_wire != null)
            _wire(component);
        go.SetActive(true);
        if (component is Mimenia.SDK.GUI.WindowBase)
            go.SetActive(false);
        return component;
    }

    /// <summary>
    /// A child object with the component, its fields filled.
    /// </summary>
    public static T Part<T>(Component _owner, string _name) where T : Component
    {
        T part = Child(_owner, _name).gameObject.AddComponent<T>();
        Fill(part, 1);
        return part;
    }

    /// <summary>
    /// Sets an inspector field by name, on the type or a base type.
    /// </summary>
    public static void Set(object _target, string _field, object _value)
    {
        Field(_target.GetType(), _field).SetValue(_target, _value);
    }

    public static object Get(object _target, string _field)
    {
        return Field(_target.GetType(), _field).GetValue(_target);
    }

    private static FieldInfo Field(Type _type, string _name)
    {
        const BindingFlags flags = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        for (Type t = _type; t != null; t = t.BaseType)
        {
            FieldInfo f = t.GetField(_name, flags);
            if (f != null)
                return f;
        }
        throw new MissingFieldException(_type.Name, _name);
    }

    /// <summary>
    /// Gives each empty inspector field of _component that holds an object or a component a new child
    /// object holding it, as its prefab would, and fills the game's own behaviours among them alike.
    /// </summary>
    public static T Fill<T>(T _component, int _depth = 0) where T : Component
    {
        Assembly engine = typeof(GameObject).Assembly;
        for (Type t = _component.GetType(); t != null && t.Assembly != engine; t = t.BaseType)
        {
            foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null)
                    continue;
                if (f.GetValue(_component) is Object o && o != null)
                    continue;
                Type type = f.FieldType;
                if (type == typeof(GameObject))
                {
                    f.SetValue(_component, Child(_component, f.Name).gameObject);
                }
                else if (type == typeof(Transform) || type == typeof(RectTransform))
                {
                    Transform child = Child(_component, f.Name);
                    f.SetValue(_component, type == typeof(RectTransform) ? child.gameObject.AddComponent<RectTransform>() : child);
                }
                else if (typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && _depth < 3)
                {
                    Component value = Child(_component, f.Name).gameObject.AddComponent(type);
                    if (type.Assembly != engine)
                        Fill(value, _depth + 1);
                    f.SetValue(_component, value);
                }
            }
        }
        return _component;
    }

    public static Transform Child(Component _owner, string _name)
    {
        var go = new GameObject(_name);
        go.transform.SetParent(_owner.transform, false);
        return go.transform;
    }
}
