using System;

namespace Mimenia.SDK.Entities
{
    /// <summary>
    /// Which updates the component's data receives; without it, none.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class ComponentUpdateAttribute : Attribute
    {
        public UpdateEvent Event;

        public ComponentUpdateAttribute(UpdateEvent _event)
        {
            Event = _event;
        }
    }
}
