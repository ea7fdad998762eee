/*
 * Per-owner filter data that holds its FilterBase owner and offers an overridable Destroy hook.
 */
using System;
using Mimenia.SDK.Entities;

[Serializable]
public class FilterLocalData
{
    public FilterBase Owner { get; set; }

    public virtual void Destroy()
    {
    }
}
