using System;

namespace Mimenia.SDK.Entities
{
    /// <summary>
    /// Marks entities that cover a locked area and go away with it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class HideEntitiesAttribute : Attribute
    {
    }
}
