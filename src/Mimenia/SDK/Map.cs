using System;
using System.Collections.Generic;
using Mimenia.SDK.Entities;
using UnityEngine;

namespace Mimenia.SDK
{
    /// <summary>
    /// Where a tap on the town lands: a clickable object handles it itself, an entity's view hands
    /// it to the entity's map object.
    /// </summary>
    public class Map
    {
        public static Map instance { get; } = new Map();

        /// <summary>
        /// The ground each map object takes, for paths to go round.
        /// </summary>
        private static readonly Dictionary<MapObject, Bounds> navAreas = new Dictionary<MapObject, Bounds>();

        /// <summary>
        /// The view of the entity that took the last tap.
        /// </summary>
        public Transform Selected { get; private set; }

        public static void ApplyNavArea(Bounds _area, MapObject _object, bool _taken)
        {
            if (_taken)
                navAreas[_object] = _area;
            else
                navAreas.Remove(_object);
        }

        public void DeselectCurrentMapObject(Transform _object)
        {
            if (Selected == _object)
                Selected = null;
        }

        /// <summary>
        /// Returns false when nothing under the tap takes it.
        /// </summary>
        public static bool Tap(GameObject _target)
        {
            var clickable = _target.GetComponentInParent<IClickable>();
            if (clickable != null)
            {
                clickable.OnTap();
                return true;
            }
            var view = _target.GetComponentInParent<EntityView>();
            if (view == null || view.Entity == null)
                return false;
            var map = view.Entity.GetData<ComponentMapObjectData>();
            if (map == null || !map.OnObjectSelect())
                return false;
            instance.Selected = view.transform;
            return true;
        }

        /// <summary>
        /// Places a footprint of _size whole cells on the nav grid, whose cells of one unit are
        /// centred on whole x and z: an odd side centres on a cell, an even side on a cell edge.
        /// </summary>
        public static Vector3 SnapToNavGrid(Vector3 _position, Vector3 _size)
        {
            float x = _size.x % 2 == 1 ? Mathf.Round(_position.x) : (float) Math.Floor(_position.x) + 0.5f;
            float z = _size.z % 2 == 1 ? Mathf.Round(_position.z) : (float) Math.Floor(_position.z) + 0.5f;
            return new Vector3(x, _position.y, z);
        }
    }
}
