/*
 * Serializable global data of the values filter, adding nothing to FilterGlobalData.
 */
using System;

namespace Mimenia.SDK.Entities
{
    [Serializable]
    public class FilterValuesGlobalData : FilterGlobalData
    {
    }
}
