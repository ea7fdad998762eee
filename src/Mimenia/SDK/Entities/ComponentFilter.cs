using System.Collections.Generic;

namespace Mimenia.SDK.Entities
{
    /// <summary>
    /// Values attached to entities by filters, such as the lives and the required item of a
    /// collectable.
    /// </summary>
    public class ComponentFilter : ComponentBase<ComponentFilterSettings, ComponentFilterData>
    {
        public List<FilterBase> Filters = new List<FilterBase>();

        public override string NameShort()
        {
            return "FILTER";
        }

        public override string NameFull()
        {
            return "Filter";
        }
    }
}
