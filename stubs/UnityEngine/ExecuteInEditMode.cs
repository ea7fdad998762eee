// Stand-in for the Unity engine's ExecuteInEditMode: runs a script in the editor; no effect here.
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute
    {
    }
}
