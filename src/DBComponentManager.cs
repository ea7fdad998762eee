/*
 * Keeps a serialized list of component assets stored as hidden sub-assets of a database asset, at
 * most one per type when added through AddComponent or RequestComponent. Each ComponentLink pairs
 * a created ScriptableObject with its type. Adding creates the instance and nests it in the owner
 * asset. Removing destroys the instance and drops its link. Both mark the manager dirty so the
 * change is saved. Components can be looked up by type, by instance, or by exact generic type.
 */
using System;
using System.Collections.Generic;
using Mimenia.SDK.Entities;
using UnityEngine;

public class DBComponentManager : ScriptableObject
{
    [UnityEngine.SerializeField]
    List<ComponentLink> _components = new List<ComponentLink>();

    DBComponentManager() { }

    /// <summary>
    /// Creates the manager as a hidden sub-asset named "components" inside the given database
    /// asset.
    /// </summary>
    public static DBComponentManager Create(Database _db)
    {
        var obj = CreateInstance<DBComponentManager>();
        obj.name = "components";
        obj.hideFlags = HideFlags.HideInHierarchy;
        EditorTools.AddObjectToAsset(obj, _db);

        return obj;
    }

    /// <summary>
    /// When a component of this type already exists, it is returned with a warning instead of
    /// adding a second one.
    /// </summary>
    public iComponent AddComponent(Type _type)
    {
        var link = _GetComponent(_type);
        if (link != null)
        {
            Debug.LogWarning("Component " + link.ComponentType.Name + " do already exist.");
            return (iComponent) link.Component;
        }

        link = new ComponentLink(this, _type);
        _components.Add(link);
        EditorTools.SetDirtySafe(this);
        return (iComponent) link.Component;
    }

    public void RemoveComponent<TComp>() where TComp : iComponent
    {
        RemoveComponent(_GetComponent<TComp>());
    }

    public void RemoveComponent(iComponent _component)
    {
        RemoveComponent(_GetComponent(_component));
    }

    /// <summary>
    /// A null link is ignored, so the overloads above can pass the result of a failed lookup
    /// straight through.
    /// </summary>
    public void RemoveComponent(ComponentLink _component)
    {
        if (_component == null)
            return;
        _component.Destroy();

        _components.Remove(_component);
        EditorTools.SetDirtySafe(this);
    }

    ComponentLink _GetComponent(iComponent _component)
    {
        return _components.Find(t => (object) t.Component == (object) _component);
    }

    ComponentLink _GetComponent(Type _componentType)
    {
        return _components.Find(t => t.ComponentType == _componentType);
    }

    /// <summary>
    /// Matches the exact runtime type, so a subclass of TComp is not found here, unlike the Type
    /// overload, which compares the stored ComponentType.
    /// </summary>
    ComponentLink _GetComponent<TComp>() where TComp : iComponent
    {
        return _components.Find(t => t.Component.GetType() == typeof(TComp));
    }

    /// <summary>
    /// Drops entries that are null or are not one of this manager's components; i is decremented
    /// after RemoveAt so the element shifted into slot i is checked next.
    /// </summary>
    public void CheckSelector(List<ScriptableObject> _selected)
    {
        for (int i = 0; i < _selected.Count; i++)
        {
            var comp = _selected[i];
            if (_components.Find(t => t.Component == comp) == null || comp == null)
                _selected.RemoveAt(i--);
        }
    }

    [Serializable]
    public class ComponentLink
    {
        [UnityEngine.SerializeField]
        Type componentType;
        public ScriptableObject Component;

        /// <summary>
        /// The instance is named from its own NameShort, marked dirty and nested in the owner asset
        /// before OnCreate runs.
        /// </summary>
        public ComponentLink(ScriptableObject _owner, Type _componentType)
        {
            ComponentType = _componentType;
            Component = CreateInstance(_componentType);
            Component.hideFlags = HideFlags.HideInHierarchy;
            var comp = (iComponent) Component;
            Component.name = comp.NameShort();
            EditorTools.SetDirtySafe(Component);
            Debug.Log("Component " + comp.NameFull() + " created.");

            EditorTools.AddObjectToAsset(Component, _owner);
            comp.OnCreate();
        }

        public void Destroy()
        {
            Debug.Log("Component " + ((iComponent) Component).NameFull() + " destroyed.");
            DestroyImmediate(Component, true);
        }

        /// <summary>
        /// Falls back to the component's runtime type when the stored type is null, and caches that
        /// value.
        /// </summary>
        public Type ComponentType
        {
            get
            {
                if (componentType == null)
                    componentType = Component.GetType();
                return componentType;
            }
            set { componentType = value; }
        }
    }

    public List<iComponent> GetComponents()
    {
        var list = new List<iComponent>();
        foreach (var t in _components)
            list.Add((iComponent) t.Component);

        return list;
    }

    public TComp GetComponent<TComp>() where TComp : ScriptableObject, iComponent
    {
        var link = _GetComponent<TComp>();
        return link != null ? (TComp) link.Component : null;
    }

    /// <summary>
    /// Returns the existing component of that type or creates one, so a non-null lookup result or a
    /// new instance is always returned.
    /// </summary>
    public iComponent RequestComponent(Type _type)
    {
        var link = _GetComponent(_type);
        if (link == null)
            return AddComponent(_type);

        return (iComponent) link.Component;
    }
}
