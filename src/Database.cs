/*
 * A ScriptableObject list of records with lookup by id, filled at run time from JSON by
 * reflection. Load walks the document's top level: each key other than "entries" is written to a
 * member of the database itself, and each element of "entries" becomes a fresh record from
 * CreateEntry that Fill populates and appends. Fill and SetMember find fields or writable
 * properties by name through the type hierarchy, and Read converts each JSON value to the member's
 * type, recursing into arrays and objects. Numbers read into record-typed members are looked up in
 * the item, entity or task database, so those must already be loaded.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Text.Json;
using Mimenia.SDK.Entities;
using Mimenia.SDK.Quests;
using UnityEngine;

/// <summary>
/// A list of entries kept as an asset. Outside the editor the asset is read from a plain JSON file
/// by Load: top-level keys set the database's own fields, "entries" holds the records.
/// </summary>
public class Database : ScriptableObject
{
    public List<DatabaseEntry> entries = new List<DatabaseEntry>();

    [SerializeField]
    private DBComponentManager components;

    public DBComponentManager Components
    {
        get
        {
            // The manager is created on first use and kept in the serialized field.
            if (components == null)
                components = DBComponentManager.Create(this);
            return components;
        }
    }

    public DatabaseEntry this[int id]
    {
        // Linear search that returns the first record with the id, or null when none matches.
        get { return entries.Find(e => e.id == id); }
    }

    public virtual string GetCategory(byte _index)
    {
        return _index.ToString();
    }

    /// <summary>
    /// A blank record of the kind this database holds.
    /// </summary>
    protected virtual DatabaseEntry CreateEntry()
    {
        // Picks the record class by the database's runtime type; any other database gets a plain
        // DatabaseEntry.
        if (this is ItemDatabase)
            return new ItemData();
        if (this is EntityDatabase)
            return new EntityData();
        if (this is TaskDatabase)
            return new TaskData();
        return new DatabaseEntry();
    }

    #region Loading

    /// <summary>
    /// DeclaredOnly limits each lookup to one class, so the walk up BaseType in SetMember also
    /// reaches private members declared in base classes.
    /// </summary>
    const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

    public virtual void Load(string _json)
    {
        using (var doc = JsonDocument.Parse(_json))
        {
            foreach (var prop in doc.RootElement.EnumerateObject())
            {
                if (prop.Name != "entries")
                {
                    SetMember(this, prop.Name, prop.Value);
                    continue;
                }
                // Records are appended to whatever entries already holds; nothing is cleared
                // first.
                foreach (var element in prop.Value.EnumerateArray())
                {
                    var entry = CreateEntry();
                    Fill(entry, element);
                    entries.Add(entry);
                }
            }
        }
        // OnLoaded runs only after the whole document is read, and for every entry in the list,
        // including entries that were there before this Load.
        foreach (var entry in entries)
            entry.OnLoaded(this);
    }

    /// <summary>
    /// Sets the fields or properties that the JSON object names, as Unity's serializer would;
    /// "$type" names the class to create where the declared type is a base.
    /// </summary>
    public static void Fill(object _target, JsonElement _json)
    {
        // "$type" is skipped here because Read has already used it to choose the class.
        foreach (var prop in _json.EnumerateObject())
            if (prop.Name != "$type")
                SetMember(_target, prop.Name, prop.Value);
    }

    static void SetMember(object _target, string _name, JsonElement _value)
    {
        // The most derived class wins, and at each level a field is tried before a property.
        // Unknown names throw ArgumentException rather than being ignored.
        for (var t = _target.GetType(); t != null; t = t.BaseType)
        {
            var field = t.GetField(_name, Members);
            if (field != null)
            {
                // Passing the field's current value lets an object of the same type be filled in
                // place, keeping the members the JSON leaves out.
                field.SetValue(_target, Read(field.FieldType, _value, field.GetValue(_target)));
                return;
            }
            var property = t.GetProperty(_name, Members);
            if (property != null && property.CanWrite)
            {
                // Properties get no current value, so nested objects read into them are always
                // new.
                property.SetValue(_target, Read(property.PropertyType, _value, null));
                return;
            }
        }
        throw new ArgumentException("No member " + _name + " on " + _target.GetType().Name);
    }

    static object Read(Type _type, JsonElement _value, object _current)
    {
        switch (_value.ValueKind)
        {
            case JsonValueKind.Null:
                return null;
            case JsonValueKind.String:
                if (_type == typeof(string))
                    return _value.GetString();
                if (_type.IsEnum)
                    return Enum.Parse(_type, _value.GetString());
                // Expression, TypeSerialized and the like are built from their text.
                return Activator.CreateInstance(_type, _value.GetString());
            case JsonValueKind.True:
            case JsonValueKind.False:
                return _value.GetBoolean();
            case JsonValueKind.Number:
                // A number for a record-typed member is an id, not a value: 5 for an ItemData
                // member becomes ItemDatabase.instance[5].
                if (typeof(DatabaseEntry).IsAssignableFrom(_type))
                    return Find(_type, _value.GetInt32());
                if (_type.IsEnum)
                    return Enum.ToObject(_type, _value.GetInt32());
                // Other numbers go through double and Convert.ChangeType, so 3 read into an int
                // field becomes 3.
                return Convert.ChangeType(_value.GetDouble(), _type);
            case JsonValueKind.Array:
                // A Vector3 is written as a three-number array such as [1, 2, 0].
                if (_type == typeof(Vector3))
                    return new Vector3(_value[0].GetSingle(), _value[1].GetSingle(), _value[2].GetSingle());
                // For types that are not arrays, the element type is the first generic argument,
                // for example int for List<int>.
                var element = _type.IsArray ? _type.GetElementType() : _type.GetGenericArguments()[0];
                var list = (IList) Activator.CreateInstance(typeof(List<>).MakeGenericType(element));
                foreach (var item in _value.EnumerateArray())
                    list.Add(Read(element, item, null));
                // Non-array types receive the List<T> itself, so their member type must accept
                // one.
                if (!_type.IsArray)
                    return list;
                var array = Array.CreateInstance(element, list.Count);
                list.CopyTo(array, 0);
                return array;
            default:
                if (_type == typeof(JsonElement))
                    return _value.Clone();
                JsonElement typeName;
                var type = _value.TryGetProperty("$type", out typeName) ? FindType(typeName.GetString()) : _type;
                // An existing object is reused only when its type matches exactly.
                // ScriptableObjects must come from CreateInstance, and other classes may have a
                // non-public parameterless constructor.
                var obj = _current != null && _current.GetType() == type ? _current
                    : typeof(ScriptableObject).IsAssignableFrom(type) ? CreateInstance(type)
                    : Activator.CreateInstance(type, true);
                Fill(obj, _value);
                return obj;
        }
    }

    public static Type FindType(string _name)
    {
        // Matches only the simple class name among the types in Database's own assembly; the first
        // match wins.
        foreach (var type in typeof(Database).Assembly.GetTypes())
            if (type.Name == _name)
                return type;
        throw new ArgumentException("No type " + _name);
    }

    /// <summary>
    /// The entry of that id in the database that holds entries of the type.
    /// </summary>
    public static DatabaseEntry Find(Type _type, int _id)
    {
        // ItemDatabase returns null when no record has that id.
        if (typeof(ItemData).IsAssignableFrom(_type))
            return ItemDatabase.instance[_id];
        if (typeof(EntityData).IsAssignableFrom(_type))
            return EntityDatabase.instance[_id];
        if (typeof(TaskData).IsAssignableFrom(_type))
            return TaskDatabase.instance[_id];
        throw new ArgumentException("No database holds " + _type.Name);
    }

    #endregion
}
