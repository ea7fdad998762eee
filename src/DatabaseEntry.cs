using System;
using Mimenia.SDK.Entities;

/// <summary>
/// One record of a Database. The category is kept as the byte that Database.GetCategory names;
/// each kind of entry reads it as its own enum.
/// </summary>
[Serializable]
public class DatabaseEntry
{
    public int id;
    public string name;

    protected byte category;

    public EntityCategory Category
    {
        get { return (EntityCategory) category; }
        set { category = (byte) value; }
    }

    /// <summary>
    /// Runs once the whole database is read.
    /// </summary>
    public virtual void OnLoaded(Database _database)
    {
    }

    /// <summary>
    /// The entry as the editor's asset of the same name.
    /// </summary>
    public static explicit operator UnityEngine.Object(DatabaseEntry _entry)
    {
        return new UnityEngine.Object { name = _entry.name };
    }

    public override string ToString()
    {
        return name;
    }
}
