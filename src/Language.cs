using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using Mimenia.SDK.Tools;
using UnityEngine;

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

    public static LanguageCode CurrentLanguage { get; private set; }

    /// <summary>
    /// Reads the language's file from the data folder: Language.json for English, Language_XX.json for the
    /// others; the choice is kept in the preferences.
    /// </summary>
    public static void SwitchLanguage(LanguageCode _code)
    {
        string file = Path.Combine(AppContext.BaseDirectory, "Data", _code == LanguageCode.EN ? "Language.json" : "Language_" + _code + ".json");
        if (!File.Exists(file))
        {
            Debug.LogWarning("No texts for " + _code);
            return;
        }
        Load(File.ReadAllText(file));
        CurrentLanguage = _code;
        PlayerPrefs.SetString("language", _code.ToString());
    }

    public static string Get(string _key)
    {
        string value;
        return strings.TryGetValue(_key, out value) ? value : _key;
    }

    /// <summary>
    /// The string with {0}, {1}... replaced by the given arguments; others stay for a later Format.
    /// </summary>
    public static string Get(string _key, params string[] _args)
    {
        var text = Get(_key);
        for (int i = 0; i < _args.Length; i++)
            text = text.Replace("{" + i + "}", _args[i]);
        return text;
    }
}
