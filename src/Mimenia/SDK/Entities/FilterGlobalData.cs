/*
 * Serializable shared filter data with a Destroy hook that subclasses can override.
 */
using System;

namespace Mimenia.SDK.Entities
{
    [Serializable]
    public class FilterGlobalData
    {
        public virtual void Destroy()
        {
        }
    }
}
