/*
 * Per-entity filter data holding a list of database entries; Entry is the first one, or null when
 * the list is empty.
 */
using System.Collections.Generic;
using UnityEngine;

public class FilterDatabaseLocalData : FilterLocalData
{
	public DatabaseEntry Entry { get { return entries.Count > 0 ? entries[0] : null; } }

	public List<DatabaseEntry> entries = new List<DatabaseEntry>();

	public void Init(Database _db)
	{
		entries.Clear();
	}
}
