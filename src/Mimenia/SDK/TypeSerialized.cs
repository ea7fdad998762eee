using System;

namespace Mimenia.SDK
{
    /// <summary>
    /// A class kept by name, as Unity cannot serialize a Type.
    /// </summary>
    [Serializable]
    public class TypeSerialized
    {
        public string name;

        public TypeSerialized()
        {
        }

        public TypeSerialized(string _name)
        {
            name = _name;
        }

        public Type Type
        {
            get { return string.IsNullOrEmpty(name) ? null : Database.FindType(name); }
        }

        public static implicit operator Type(TypeSerialized _type)
        {
            return _type == null ? null : _type.Type;
        }
    }
}
