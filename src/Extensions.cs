using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public static class Extensions
{
    #region Collections

    /// <summary>
    /// Sets the key's value, adding the key when it is missing.
    /// </summary>
    public static void Replace<TKey, TValue>(this IDictionary<TKey, TValue> _dictionary, TKey _key, TValue _value)
    {
        _dictionary[_key] = _value;
    }

    public static void AddOnce<T>(this List<T> _list, T _item)
    {
        if (!_list.Contains(_item))
            _list.Add(_item);
    }

    public static T First<T>(this IList<T> _list, T _defaultValue = default(T))
    {
        return _list.Count == 0 ? _defaultValue : _list[0];
    }

    public static T GetRandom<T>(this IList<T> _list, T _defaultValue = default(T))
    {
        return _list.Count == 0 ? _defaultValue : _list[UnityEngine.Random.Range(0, _list.Count)];
    }

    /// <summary>
    /// The count of a collection that may be null.
    /// </summary>
    public static int CountSafe<T>(this ICollection<T> _collection)
    {
        return _collection == null ? 0 : _collection.Count;
    }

    public static bool IsInRange<T>(this T[] array, int index)
    {
        return index >= 0 && index < array.Length;
    }

    /// <summary>
    /// The index of the first element that matches, or -1.
    /// </summary>
    public static int IndexOf<T>(this List<T> _list, Predicate<T> _match)
    {
        return _list.FindIndex(_match);
    }

    public static bool Contains<T>(this T[] array, T _item)
    {
        return Array.IndexOf(array, _item) >= 0;
    }

    public static T[] ToArray<T>(this ICollection<T> _collection)
    {
        var array = new T[_collection.Count];
        _collection.CopyTo(array, 0);
        return array;
    }

    #endregion

    #region Events

    public static void Execute(this Action a)
    {
        if (a != null)
            a();
    }

    public static void Execute<T>(this Action<T> a, T _arg)
    {
        if (a != null)
            a(_arg);
    }

    public static void Execute<T0, T1>(this Action<T0, T1> a, T0 _arg0, T1 _arg1)
    {
        if (a != null)
            a(_arg0, _arg1);
    }

    public static void Execute<T0, T1, T2>(this Action<T0, T1, T2> a, T0 _arg0, T1 _arg1, T2 _arg2)
    {
        if (a != null)
            a(_arg0, _arg1, _arg2);
    }

    /// <summary>
    /// Asks every handler; true only when none says false (or there is none). All handlers run.
    /// </summary>
    public static bool Execute<T0, T1>(this Func<T0, T1, bool> f, T0 _arg0, T1 _arg1)
    {
        bool result = true;
        if (f != null)
            foreach (Func<T0, T1, bool> handler in f.GetInvocationList())
                result &= handler(_arg0, _arg1);
        return result;
    }

    #endregion

    #region Types

    public static bool CheckFlag<T>(this T _value, T _flag) where T : Enum
    {
        return _value.HasFlag(_flag);
    }

    public static T[] GetCustomAttributes<T>(Type _type, bool _inherit) where T : Attribute
    {
        return (T[]) _type.GetCustomAttributes(typeof(T), _inherit);
    }

    #endregion

    #region Text

    public static string Localize(this string self)
    {
        return Language.Get(self);
    }

    /// <summary>
    /// Localized, with its first letter capital.
    /// </summary>
    public static string CapitalLocalize(this string self)
    {
        string text = self.Localize();
        return text.Length == 0 ? text : char.ToUpper(text[0]) + text.Substring(1);
    }

    #endregion

    #region Unity

    /// <summary>
    /// Each coordinate rounded up to a whole number.
    /// </summary>
    public static Vector3 Ceil(this Vector3 v)
    {
        return new Vector3((float) Math.Ceiling(v.x), (float) Math.Ceiling(v.y), (float) Math.Ceiling(v.z));
    }

    /// <summary>
    /// The x and z of a map position.
    /// </summary>
    public static Vector2 xz(this Vector3 _v)
    {
        return new Vector2(_v.x, _v.z);
    }

    /// <summary>
    /// A point of the x-z plane with each coordinate between _min and _max times the scale's.
    /// </summary>
    public static Vector3 RandomXZ(this Vector3 _scale, float _min, float _max)
    {
        return new Vector3(UnityEngine.Random.Range(_min, _max) * _scale.x, 0, UnityEngine.Random.Range(_min, _max) * _scale.z);
    }

    public static Vector3 RandomXZ(this Vector2 _size, float _min, float _max)
    {
        return RandomXZ(new Vector3(_size.x, 0, _size.y), _min, _max);
    }

    /// <summary>
    /// The collider's centre in world space.
    /// </summary>
    public static Vector3 GetPoint(this BoxCollider _collider)
    {
        return _collider.transform.TransformPoint(_collider.center);
    }

    /// <summary>
    /// Runs the action after the given seconds, while the behaviour stays active.
    /// </summary>
    public static Coroutine CallTimeout(this MonoBehaviour _owner, Action _action, float _seconds)
    {
        return _owner.StartCoroutine(Timeout(_action, _seconds));
    }

    private static IEnumerator Timeout(Action _action, float _seconds)
    {
        yield return new WaitForSeconds(_seconds);
        _action();
    }

    /// <summary>
    /// Starts the routine in place of the one kept in _routine.
    /// </summary>
    public static void StartCoroutine(this MonoBehaviour _owner, IEnumerator _enumerator, ref Coroutine _routine)
    {
        _owner.StopCoroutine(ref _routine);
        _routine = _owner.StartCoroutine(_enumerator);
    }

    public static void StopCoroutine(this MonoBehaviour _owner, ref Coroutine _routine)
    {
        if (_routine != null)
            _owner.StopCoroutine(_routine);
        _routine = null;
    }

    #endregion

    /// <summary>
    /// Each element's save, null for an empty place.
    /// </summary>
    public static JsonArray Serialize<T>(this IEnumerable<T> _items) where T : class, Mimenia.SDK.ISerializable<JsonObject>
    {
        var saved = new JsonArray();
        foreach (var item in _items)
            saved.Add(item != null ? item.Serialize() : null);
        return saved;
    }

    public static List<T> ToList<T>(this T[] _array)
    {
        return new List<T>(_array);
    }

    /// <summary>
    /// The element at the index, or the default when the index is outside the list.
    /// </summary>
    public static T Get<T>(this IList<T> _list, int _index)
    {
        return _list != null && _index >= 0 && _index < _list.Count ? _list[_index] : default(T);
    }

    /// <summary>
    /// The element at the index held within the array's bounds; the default for an empty array.
    /// </summary>
    public static T GetClamped<T>(this T[] _array, int _index)
    {
        return _array.Length == 0 ? default(T) : _array[Mathf.Clamp(_index, 0, _array.Length - 1)];
    }

    public static int IndexOf<T>(this T[] _array, T _item)
    {
        return Array.IndexOf(_array, _item);
    }

    /// <summary>
    /// Puts _new in the place of the first _old; false when _old is not there.
    /// </summary>
    public static bool Replace<T>(this T[] _array, T _old, T _new)
    {
        var index = Array.IndexOf(_array, _old);
        if (index < 0)
            return false;
        _array[index] = _new;
        return true;
    }

    public static Vector3 SetY(this Vector3 _vector, float _y)
    {
        _vector.y = _y;
        return _vector;
    }

    #region Conversion

    /// <summary>
    /// Converts a stored value to the type of the default: a long read as int, a string read as an
    /// enum; null gives the default.
    /// </summary>
    public static T Cast<T>(this object _value)
    {
        return _value.Cast(default(T));
    }

    public static T Cast<T>(this object _value, T _default)
    {
        if (_value is T)
            return (T) _value;
        if (_value == null)
            return _default;
        var type = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
        if (type.IsEnum)
            return (T) (_value is string ? Enum.Parse(type, (string) _value) : Enum.ToObject(type, _value));
        return (T) Convert.ChangeType(_value, type, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Like Cast, but a missing value gives a fresh instance instead of null.
    /// </summary>
    public static T CastNew<T>(this object _value) where T : new()
    {
        return _value.Cast(new T());
    }

    #endregion
}
