using Mimenia.SDK.Entities;
using UnityEngine;

namespace Mimenia.SDK.GUI
{
    /// <summary>
    /// A window: its GameObject is active while it is open. GUIManager keeps the open ones.
    /// </summary>
    public class WindowBase : MonoBehaviour
    {
        public float AnimationTime;

        public bool IsOpened { get; private set; }

        protected virtual void Awake()
        {
        }

        /// <summary>
        /// Opens the window for the entity; a window that needs one overrides it and then calls Open().
        /// </summary>
        public virtual bool Open(EntityBase _entity)
        {
            return Open();
        }

        /// <summary>
        /// False when TryOpen refuses; an open window stays open.
        /// </summary>
        public bool Open()
        {
            if (IsOpened)
                return true;
            if (!TryOpen())
                return false;
            IsOpened = true;
            gameObject.SetActive(true);
            GUIManager.Instance.WindowOpened(this);
            OnOpen();
            return true;
        }

        public static T Open<T>(EntityBase _entity = null) where T : WindowBase
        {
            return GUIManager.Instance.OpenWindow<T>(_entity);
        }

        public void Close()
        {
            if (!IsOpened || !TryClose())
                return;
            IsOpened = false;
            OnClose();
            gameObject.SetActive(false);
            GUIManager.Instance.WindowClosed(this);
        }

        protected virtual bool TryOpen()
        {
            return true;
        }

        protected virtual bool TryClose()
        {
            return true;
        }

        public virtual void OnOpen()
        {
        }

        public virtual void OnClose()
        {
        }
    }
}
