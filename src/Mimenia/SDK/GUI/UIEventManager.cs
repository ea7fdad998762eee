using System;

namespace Mimenia.SDK.GUI
{
    /// <summary>
    /// Interface-wide events: recipe drags from the item rows and the main UI being shown or hidden.
    /// </summary>
    public static class UIEventManager
    {
        public static Action<int> onReciepeDragStart;
        public static Action<int, bool> onReciepeDragEnd;
        public static Action<int, bool> onAfterReciepeDragEnd;

        public static event Action<bool> OnUIVisibilityChanged;
    }
}
