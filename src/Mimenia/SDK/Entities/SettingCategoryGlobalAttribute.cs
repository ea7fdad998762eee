using System;

namespace Mimenia.SDK.Entities
{
    /// <summary>
    /// Marks a setting that is the same for every entity of a category.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class SettingCategoryGlobalAttribute : Attribute
    {
    }
}
