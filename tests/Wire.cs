/*
 * Reflection helpers that set or read an instance field by name, public or private, for tests that
 * must wire what a scene or prefab would. Both walk from the runtime type up through its base
 * classes, because GetField on a derived type does not return a base class's private fields.
 */
using System;
using System.Reflection;

/// <summary>
/// The host's part in tests: sets the fields that a scene or prefab would set in the inspector.
/// </summary>
public static class Wire
{
    /// <summary>
    /// Returns the target so that calls can chain, as in AddComponent&lt;T&gt;().Set(...).
    /// </summary>
    public static T Set<T>(this T _target, string _field, object _value)
    {
        // The first match wins, starting from the most derived type, so a field name that a
        // subclass redeclares reaches the subclass's field.
        for (var type = _target.GetType(); type != null; type = type.BaseType)
        {
            var field = type.GetField(_field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (field != null)
            {
                field.SetValue(_target, _value);
                return _target;
            }
        }
        // A name found in no class of the chain throws rather than being ignored.
        throw new MissingFieldException(_target.GetType().Name, _field);
    }

    public static object Get(this object _target, string _field)
    {
        for (var type = _target.GetType(); type != null; type = type.BaseType)
        {
            var field = type.GetField(_field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (field != null)
                return field.GetValue(_target);
        }
        throw new MissingFieldException(_target.GetType().Name, _field);
    }
}
