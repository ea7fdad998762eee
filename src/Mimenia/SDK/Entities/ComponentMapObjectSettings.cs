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
