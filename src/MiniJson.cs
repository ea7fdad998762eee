/*
 * Converts JSON text to plain objects and back, with System.Text.Json handling the text. Objects
 * become JsonObject, arrays become JsonArray, and numbers become long when they fit and double
 * otherwise. Deserialize returns null both for null input and for text that fails to parse.
 * Serialize picks each value's form from its runtime type.
 */
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.Json;

/// <summary>
/// Reads JSON text into JsonObject, JsonArray, string, long, double, bool and null, and writes them
/// back. The text itself is read and written by System.Text.Json.
/// </summary>
public static class MiniJson
{
    public static object Deserialize(string json)
    {
        if (json == null)
            return null;
        try
        {
            // The document is disposed after Read because its elements are valid only while it
            // lives; Read copies everything into new objects first.
            using (var document = JsonDocument.Parse(json))
                return Read(document.RootElement);
        }
        catch (JsonException)
        {
            return null;
        }
    }

    static object Read(JsonElement _element)
    {
        switch (_element.ValueKind)
        {
            case JsonValueKind.Object:
                var obj = new JsonObject();
                foreach (var property in _element.EnumerateObject())
                    obj[property.Name] = Read(property.Value);
                return obj;
            case JsonValueKind.Array:
                var array = new JsonArray(_element.GetArrayLength());
                foreach (var item in _element.EnumerateArray())
                    array.Add(Read(item));
                return array;
            case JsonValueKind.String:
                return _element.GetString();
            case JsonValueKind.Number:
                long integer;
                // Whole numbers that fit stay exact: 42 gives 42L, while 1.5 or
                // 9223372036854775808 (one past long's maximum) come back as double.
                if (_element.TryGetInt64(out integer))
                    return integer;
                return _element.GetDouble();
            case JsonValueKind.True:
                return true;
            case JsonValueKind.False:
                return false;
            default:
                return null;
        }
    }

    public static string Serialize(object obj)
    {
        return Serialize(obj, false);
    }

    public static string Serialize(object _obj, bool _indented)
    {
        using (var stream = new MemoryStream())
        {
            // The writer is disposed, which flushes it, before the stream is read; reading inside
            // the using block could miss buffered bytes.
            using (var writer = new Utf8JsonWriter(stream, new JsonWriterOptions { Indented = _indented }))
                Write(writer, _obj);
            return Encoding.UTF8.GetString(stream.ToArray());
        }
    }

    static void Write(Utf8JsonWriter _writer, object _value)
    {
        if (_value == null)
        {
            _writer.WriteNullValue();
        }
        else if (_value is string || _value is char || _value is Enum)
        {
            _writer.WriteStringValue(_value.ToString());
        }
        else if (_value is bool)
        {
            _writer.WriteBooleanValue((bool) _value);
        }
        else if (_value is IDictionary)
        {
            _writer.WriteStartObject();
            foreach (DictionaryEntry entry in (IDictionary) _value)
            {
                _writer.WritePropertyName(entry.Key.ToString());
                Write(_writer, entry.Value);
            }
            _writer.WriteEndObject();
        }
        else if (_value is IEnumerable)
        {
            _writer.WriteStartArray();
            foreach (var item in (IEnumerable) _value)
                Write(_writer, item);
            _writer.WriteEndArray();
        }
        else if (_value is float)
        {
            // A float is written as a float, not widened to double, so 0.1f is written as 0.1
            // rather than 0.10000000149011612.
            _writer.WriteNumberValue((float) _value);
        }
        else if (_value is double || _value is decimal)
        {
            _writer.WriteNumberValue(Convert.ToDouble(_value, CultureInfo.InvariantCulture));
        }
        else if (_value is IConvertible)
        {
            // Other convertibles such as int or byte go through Convert.ToInt64; a ulong above
            // long's maximum makes Convert throw OverflowException.
            _writer.WriteNumberValue(Convert.ToInt64(_value, CultureInfo.InvariantCulture));
        }
        else
        {
            _writer.WriteStringValue(_value.ToString());
        }
    }
}
