using System.Collections.Generic;

public class JsonArray : List<object>
{
    public JsonArray()
    {
    }

    public JsonArray(int _capacity) : base(_capacity)
    {
    }

    public string ToJson()
    {
        return MiniJson.Serialize(this);
    }

    /// <summary>
    /// Returns null when the text is not a JSON array.
    /// </summary>
    public static JsonArray FromJson(string _jsonString)
    {
        return MiniJson.Deserialize(_jsonString) as JsonArray;
    }
}
