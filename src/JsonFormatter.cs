public static class JsonFormatter
{
    /// <summary>
    /// Indents JSON text for reading; returns null when the text is no JSON.
    /// </summary>
    public static string prettyPrint(string _json)
    {
        var value = MiniJson.Deserialize(_json);
        return value == null ? null : MiniJson.Serialize(value, true);
    }
}
