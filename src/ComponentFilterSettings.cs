/*
 * Keeps the filter setup of a ComponentFilter owner: each filter paired with its global data, plus
 * a separate list of per-entity local data, with lookups by type. Type lookups return the first
 * match in list order, so a second entry of the same type is never returned by GetGlobal or
 * GetValue. OnDestroy frees every local data object, but frees the global data only when this
 * instance is the owner's defaults for its category.
 */
using System;
using System.Collections.Generic;
using Mimenia.SDK;
using Mimenia.SDK.Entities;
using JetBrains.Annotations;
using UnityEngine;

public class ComponentFilterSettings : ComponentSettingsBase
{
	/// <summary>
	/// Reads through to the owner's list on each access. The cast in OwnerCast throws if Owner is
	/// not a ComponentFilter.
	/// </summary>
	protected List<FilterBase> Filters
	{
		get { return OwnerCast.Filters; }
	}

	protected ComponentFilter OwnerCast
	{
		get { return (ComponentFilter) Owner; }
	}

	[Serializable]
	protected class FilterWithData
	{
		public FilterBase Filter;
		public FilterGlobalData Global;

		public FilterWithData(FilterBase _filter, FilterGlobalData _data)
		{
			Filter = _filter;
			Global = _data;
		}
	}

	/// <summary>
	/// Destroyed only through the defaults instance; see OnDestroy.
	/// </summary>
	[SettingCategoryGlobal] [SerializeField] protected List<FilterWithData> CurrentFilters = new List<FilterWithData>();

	[SerializeField] protected List<FilterLocalData> FilterDataLocal = new List<FilterLocalData>();


	private void OnDestroy()
	{
		foreach (var data in FilterDataLocal)
			data.Destroy();

		// ReferenceEquals tests identity, so a separate instance with equal contents is not
		// treated as the defaults.
		if (ReferenceEquals(this, Owner.GetDefaults(GetCategory())))
			foreach (var filter in CurrentFilters)
				filter.Global.Destroy();
	}

	/// <summary>
	/// Matches the runtime type, so a subclass of TFilterSettings also counts.
	/// </summary>
	[CanBeNull] public TFilterSettings GetGlobal<TFilterSettings>() where TFilterSettings : FilterGlobalData
	{
		foreach (var filter in CurrentFilters)
		{
			var f = filter.Global as TFilterSettings;
			if (f != null)
				return f;
		}

		return null;
	}

	[CanBeNull] public TFilterData GetValue<TFilterData>() where TFilterData : FilterLocalData
	{
		foreach (var filter in FilterDataLocal)
		{
			var f = filter as TFilterData;
			if (f != null)
				return f;
		}

		return null;
	}

	public FilterLocalData[] GetValues()
	{
		return FilterDataLocal.ToArray();
	}

	public FilterGlobalData[] GetGlobals()
	{
		var globals = new FilterGlobalData[CurrentFilters.Count];
		// Each slot gets the item at the same index, so the array order matches CurrentFilters
		// despite the backward loop.
		for (var i = CurrentFilters.Count - 1; i >= 0; i--)
			globals[i] = CurrentFilters[i].Global;
		return globals;
	}

	/// <summary>
	/// Walks from the end and drops null slots on the way; going backwards keeps unvisited indices
	/// valid after RemoveAt. Returns the last index owned by _filter, or -1.
	/// </summary>
	private int FindLocalIndex(FilterBase _filter)
	{
		for (var i = FilterDataLocal.Count - 1; i >= 0; i--)
		{
			FilterLocalData item = FilterDataLocal[i];
			if (item == null)
				FilterDataLocal.RemoveAt(i);
			else if (FilterDataLocal[i].Owner == _filter)
				return i;
		}

		return -1;
	}

	public override bool AllowUniqueSettings
	{
		get { return false; }
	}
}
