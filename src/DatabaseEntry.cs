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

    public override string ToString()
    {
        return name;
    }
}
