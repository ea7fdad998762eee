using System;

namespace Mimenia.SDK.GUI
{
    /// <summary>
    /// The windows of one kind: finds one by its type under the GUIManager, and tells when one closes.
    /// </summary>
    public static class GUIElement<T> where T : WindowBase
    {
        public static event Action<T> OnClosed;

        static GUIElement()
        {
            GUIManager.OnWindowClosed += _window =>
            {
                if (_window is T && OnClosed != null)
                    OnClosed((T)_window);
            };
        }

        public static TElement GetElement<TElement>() where TElement : T
        {
            return GUIManager.Instance.GetWindow<TElement>();
        }
    }
}
