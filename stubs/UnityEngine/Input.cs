// Stand-in for the Unity engine's Input: a pointer whose position and buttons the host sets.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        /// <summary>Stand-in: the host sets where the pointer is, in screen pixels.</summary>
        public static Vector3 mousePosition { get; set; }

        /// <summary>Stand-in only: the buttons the host holds down (0 left, 1 right, 2 middle).</summary>
        public static readonly HashSet<int> mouseButtons = new HashSet<int>();

        public static bool GetMouseButton(int button)
        {
            return mouseButtons.Contains(button);
        }
    }
}
