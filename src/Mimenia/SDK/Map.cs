using Mimenia.SDK.Entities;
using UnityEngine;

namespace Mimenia.SDK
{
    /// <summary>
    /// Where a tap on the town lands: a clickable object handles it itself, an entity's view hands
    /// it to the entity's map object.
    /// </summary>
    public static class Map
    {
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
            return map != null && map.OnObjectSelect();
        }
    }
}
