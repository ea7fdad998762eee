using System;

namespace Mimenia.SDK
{
    /// <summary>
    /// Limits a TypeSerialized field's picker to classes derived from the base type.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class TypeSerialisedFilterAttribute : Attribute
    {
        public readonly Type BaseType;
        public readonly bool AllowNull;

        public TypeSerialisedFilterAttribute(Type _baseType, bool _allowNull)
        {
            BaseType = _baseType;
            AllowNull = _allowNull;
        }
    }
}
