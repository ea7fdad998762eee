using System;

namespace Mimenia.SDK.Entities
{
    /// <summary>
    /// Marks a Vector3 list the editor lets one place in the scene.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class VectorPositionerAttribute : Attribute
    {
    }
}
