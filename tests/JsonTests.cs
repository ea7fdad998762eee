/*
 * Round-trips a nested JsonObject through text, then reads values back with defaults. Parsed whole
 * numbers come back as long and fractions as double, whatever type was set, so the comparisons use
 * 3L and 0.5.
 */
using System.Collections.Generic;
using Xunit;

public class JsonTests
{
    [Fact]
    public void NestedObjectSurvivesRoundTrip()
    {
        var obj = new JsonObject();
        obj.Set("name", "port");
        obj.Set("level", 3);
        obj.Set("rate", 0.5f);
        obj.Set("open", true);
        obj.Set("items", new JsonArray { 1, "two", new JsonObject { { "id", 7 } } });

        var back = JsonObject.FromJson(obj.ToJson());

        Assert.Equal("port", back["name"]);
        Assert.Equal(3L, back["level"]);
        Assert.Equal(0.5, back["rate"]);
        Assert.Equal(true, back["open"]);
        var items = Assert.IsType<JsonArray>(back["items"]);
        Assert.Equal(new object[] { 1L, "two" }, items.GetRange(0, 2));
        Assert.Equal(7L, ((JsonObject) items[2])["id"]);
        // Text whose top level is an array rather than an object parses to null.
        Assert.Null(JsonObject.FromJson("[1,2]"));
        // A nested object prints on its own with newlines and two-space indentation.
        Assert.Equal("{\n  \"id\": 7\n}", items[2].ToString());
    }

    [Fact]
    public void ReadsWithDefaultsAndConversions()
    {
        var obj = JsonObject.FromJson("{\"count\": 5, \"list\": [1], \"inner\": {\"a\": 1}}");

        Assert.Equal("none", obj["missing", "none"]);
        Assert.Equal(5, obj.Get("count", 0));
        Assert.Equal(9, obj.Get("missing", 9));
        // Called on a null object, Get still returns the default.
        Assert.Equal(0, ((JsonObject) null).Get("count", 0));

        int value = 4;
        // The ref overload leaves the variable untouched when the key is absent and overwrites it
        // when the key is present.
        obj.Get("missing", ref value);
        Assert.Equal(4, value);
        obj.Get("count", ref value);
        Assert.Equal(5, value);

        // GetForced gives an empty instance for a missing key, not null.
        Assert.Empty(obj.GetForced<JsonArray>("missing"));
        Assert.Single(obj.GetForced<JsonArray>("list"));
        Assert.Equal(1L, obj.GetForced<JsonObject>("inner")["a"]);
    }
}
