using System;
using System.Collections.Generic;
using Mimenia.SDK.GUI;
using Pathfinding;
using UnityEngine;

namespace Mimenia.SDK.Entities
{
    public class ComponentMapObjectData : ComponentDataBase<ComponentMapObject, ComponentMapObjectSettings>
    {
        /// <summary>
        /// Tap handlers in the order added, each told whether the tap is on this object; the first
        /// to return true takes the tap.
        /// </summary>
        public event Func<bool, bool> OnSelectFirst;

        /// <summary>
        /// Runs when no first handler took the tap.
        /// </summary>
        public event Action<bool> OnSelectSecond;

        private readonly List<KeyValuePair<object, bool>> clickable = new List<KeyValuePair<object, bool>>();

        public bool IsDraggable { get; set; }

        public bool IsDynamic { get; set; }

        /// <summary>
        /// A footprint of its own in place of the settings' size; zero for none.
        /// </summary>
        public Vector3 CustomMapSize { get; set; }

        /// <summary>
        /// Whether the object may be dropped on a node while dragged; null lets it go anywhere.
        /// </summary>
        public Func<MapObject, EntityData, GraphNode, bool> IsNodeAvailable { get; set; }

        public Vector3 MapSize
        {
            get { return CustomMapSize != Vector3.zero ? CustomMapSize : Settings.Size; }
        }

        protected override void OnInit()
        {
            IsDraggable = Settings.Draggable;
        }

        /// <summary>
        /// The latest owner's say wins; with none, the settings decide.
        /// </summary>
        public bool IsClickable
        {
            get { return clickable.Count > 0 ? clickable[clickable.Count - 1].Value : Settings.Clickable; }
        }

        public void IsClickableSet(object _owner, bool _value, int _priority = 0)
        {
            IsClickableReset(_owner);
            clickable.Add(new KeyValuePair<object, bool>(_owner, _value));
        }

        public void IsClickableReset(object _owner)
        {
            clickable.RemoveAll(t => t.Key == _owner);
        }

        /// <summary>
        /// A tap on this object; false when it is not clickable.
        /// </summary>
        public bool OnObjectSelect()
        {
            if (!IsClickable)
                return false;
            if (OnSelectFirst != null)
                foreach (Func<bool, bool> handler in OnSelectFirst.GetInvocationList())
                    if (handler(true))
                        return true;
            if (OnSelectSecond != null)
                OnSelectSecond(true);
            if (Settings.Window != null)
                Array.Find(GUIManager.Instance.GetComponentsInChildren<WindowBase>(true), t => t.GetType() == Settings.Window.Type).Open(Entity);
            return true;
        }
    }
}
