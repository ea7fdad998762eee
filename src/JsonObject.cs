/*
 * A string-keyed dictionary of JSON values. It converts to and from text through MiniJson, and
 * ToString pretty-prints the text through JsonFormatter. The two-argument indexer forwards to the
 * Get extension and Set forwards to the Replace extension.
 */
using System.Collections.Generic;
using Mimenia.SDK;

public class JsonObject : Dictionary<string, object>
{
    public JsonObject()
    {
    }

    public JsonObject(IDictionary<string, object> _dictionary) : base(_dictionary)
    {
    }


    public object this[string _key, object _default]
    {
        get { return this.Get(_key, _default); }
    }

    public void Set(string _key, object _value)
    {
        this.Replace(_key, _value);
    }

    public string ToJson()
    {
        return ToJson(this);
    }

    public static string ToJson(JsonObject _object)
    {
        return MiniJson.Serialize(_object);
    }

    public static JsonObject FromJson(string _jsonString)
    {
        var result = MiniJson.Deserialize(_jsonString);
        // The as cast yields null whenever the value MiniJson returns is not a JsonObject, so
        // callers must check the result.
        return result as JsonObject;
    }


    public override string ToString()
    {
        return JsonFormatter.prettyPrint(ToJson(this)) ?? string.Empty;
    }
}
