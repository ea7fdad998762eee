using System;

/// <summary>
/// Marks an int field as the id of an entry of the given database.
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class IdAttribute : Attribute
{
    public Type Database;

    public IdAttribute(Type _database)
    {
        Database = _database;
    }
}
