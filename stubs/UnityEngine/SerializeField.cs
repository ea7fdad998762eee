// Stand-in for the Unity engine's SerializeField: marks a private field as saved (Instantiate copies it).
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }
}
