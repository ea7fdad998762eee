using System.Collections.Generic;
using System.Text.Json;

/// <summary>
/// Localised strings by key, read from the language file; a missing key shows as itself.
/// </summary>
public static class Language
{
    private static readonly Dictionary<string, string> strings = new Dictionary<string, string>();

    public static void Load(string _json)
    {
        strings.Clear();
        foreach (var pair in JsonSerializer.Deserialize<Dictionary<string, string>>(_json))
            strings[pair.Key] = pair.Value;
    }

    public static string Get(string _key)
    {
        string value;
        return strings.TryGetValue(_key, out value) ? value : _key;
    }

    /// <summary>
    /// The string with {0}, {1}... filled from the values.
    /// </summary>
    public static string Get(string _key, params string[] _values)
    {
        return string.Format(Get(_key), _values);
    }
}
