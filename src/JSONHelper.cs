/*
 * Null-tolerant key lookups on JsonObject. Each method falls back when the object is null or lacks
 * the key, and otherwise converts the stored value through Cast or CastNew. On a miss, the ref
 * overload leaves the caller's value untouched, and GetForced returns a newly constructed TResult.
 */
using Mimenia.SDK;
using JetBrains.Annotations;
using System.Linq;

public static class JSONHelper
{
    public static TResult Get<TResult>(this JsonObject _obj, string _key, TResult _default = default(TResult))
    {
        if (_obj == null)
            return _default;
        if (!_obj.ContainsKey(_key))
            return _default;
        return _obj[_key].Cast(_default);
    }

    public static void Get<TResult>(this JsonObject _obj, string _key, ref TResult _value)
    {
        if (_obj == null)
            return;
        if (!_obj.ContainsKey(_key))
            return;
        _value = _obj[_key].Cast(_value);
    }


    [NotNull]
    public static TResult GetForced<TResult>(this JsonObject _obj, string _key) where TResult : new()
    {
        if (_obj == null)
            return new TResult();
        if (!_obj.ContainsKey(_key))
            return new TResult();
        return _obj[_key].CastNew<TResult>();
    }
}
