// Stand-in for the Unity engine's HideFlags: how an object shows in the editor; kept, never read.
using System;

namespace UnityEngine
{
    [Flags]
    public enum HideFlags
    {
        None = 0,
        HideInHierarchy = 1,
        HideInInspector = 2,
        DontSaveInEditor = 4,
        NotEditable = 8
    }
}
