using System;
using Pathfinding;
using UnityEngine;

namespace Mimenia.SDK.Entities
{
    public class ComponentMapObjectSettings : ComponentSettingsBase
    {
        public Vector3 Size = Vector3.one;
        public Vector3 WorldSize = Vector3.one;
        public float TentHeight;
        public bool Clickable = true;
        public bool Draggable;

        /// <summary>
        /// The window a tap opens for the entity when no first handler took it; null for none.
        /// </summary>
        public TypeSerialized Window;

        /// <summary>
        /// The rule for a drop: the node must lie in an unlocked area.
        /// </summary>
        public Func<MapObject, EntityData, GraphNode, bool> GetDragLogic()
        {
            return (_object, _data, _node) =>
            {
                var area = AreaManager.FindArea(_node.position);
                return area != null && area.Unlocked;
            };
        }
    }
}
