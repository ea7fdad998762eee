using UnityEngine;

namespace Mimenia.SDK.Entities
{
    /// <summary>
    /// The entity's place on the map and what a tap on it does.
    /// </summary>
    public class ComponentMapObject : ComponentBase<ComponentMapObjectSettings, ComponentMapObjectData>
    {
        public override string NameShort()
        {
            return "MAP";
        }

        /// <summary>
        /// The entity's footprint around its position; null without a map object.
        /// </summary>
        public static Bounds? GetBounds(EntityBase _entity)
        {
            var data = _entity.GetData<ComponentMapObjectData>();
            if (data == null)
                return null;
            return new Bounds(_entity.ViewObjectPosition, data.MapSize);
        }

        public override string NameFull()
        {
            return "Map Object";
        }
    }
}
