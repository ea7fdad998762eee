using System;
using System.Collections.Generic;
using Mimenia.SDK.Entities;
using UnityEngine;
using UnityEngine.UI;

namespace Mimenia.SDK.GUI
{
    /// <summary>
    /// The windows are its children, inactive until opened. Queued calls wait until no window is
    /// open, and run one at a time as windows close.
    /// </summary>
    public class GUIManager : MonoBehaviour
    {
        public static GUIManager Instance { get; private set; }

        public static event Action<WindowBase> OnWindowClosed;

        public enum SpriteMode
        {
            Normal,
            Additive
        }

        private static readonly Material additive = new Material {name = "Additive"};

        /// <summary>
        /// Draws the images normally or added onto what is below them.
        /// </summary>
        public static void ToggleSpriteMode(Image[] _images, SpriteMode _mode)
        {
            foreach (Image image in _images)
                image.material = _mode == SpriteMode.Additive ? additive : null;
        }

        private readonly List<WindowBase> opened = new List<WindowBase>();
        private readonly List<Action> queue = new List<Action>();

        void Awake()
        {
            Instance = this;
        }

        public T GetWindow<T>() where T : class
        {
            return GetComponentInChildren<T>(true);
        }

        public T OpenWindow<T>(EntityBase _entity = null) where T : WindowBase
        {
            var window = GetWindow<T>();
            window.Open(_entity);
            return window;
        }

        /// <summary>
        /// Opens the window now when no window is open, otherwise when its turn comes; the window
        /// is returned at once either way.
        /// </summary>
        public T OpenWindowQueued<T>(bool _now = false, bool _unique = false, bool _first = false) where T : WindowBase
        {
            CallInQueue(() => GetWindow<T>().Open(), _now, _unique, _first);
            return GetWindow<T>();
        }

        /// <summary>
        /// Runs _action now when no window is open (or _now), else queues it: at the head with
        /// _first, and not twice with _unique.
        /// </summary>
        public void CallInQueue(Action _action, bool _now = false, bool _unique = false, bool _first = false)
        {
            if (_now || !AnyWindowsOpened())
            {
                _action();
                return;
            }
            if (_unique && queue.Contains(_action))
                return;
            queue.Insert(_first ? 0 : queue.Count, _action);
        }

        /// <summary>
        /// With _withQueue, calls still waiting count as open windows too.
        /// </summary>
        public bool AnyWindowsOpened(bool _withQueue = false, bool _unused = false)
        {
            return opened.Count > 0 || _withQueue && queue.Count > 0;
        }

        /// <summary>
        /// A tap on an area that can be bought offers it.
        /// </summary>
        public void OnAreaSelect(Area _area)
        {
            UIExtendAreaInterface.Show(_area);
        }

        internal void WindowOpened(WindowBase _window)
        {
            opened.Add(_window);
        }

        internal void WindowClosed(WindowBase _window)
        {
            opened.Remove(_window);
            if (OnWindowClosed != null)
                OnWindowClosed(_window);
            if (opened.Count == 0 && queue.Count > 0)
            {
                var next = queue[0];
                queue.RemoveAt(0);
                next();
            }
        }
    }
}
