using System.Collections.Generic;
using UnityEngine;

namespace Mimenia.SDK.Fences
{
    /// <summary>
    /// Map of plain objects (fences) placed at node positions.
    /// </summary>
    public class MapSimple : MonoBehaviour
    {
        public static MapSimple Instance { get; set; }

        private readonly Dictionary<IMapObject, Vector3> objects = new Dictionary<IMapObject, Vector3>();

        private void Awake()
        {
            Instance = this;
        }

        public void ObjectPut(IMapObject _object, Vector3 _position)
        {
            objects[_object] = _position;
            _object.transform.position = _position;
        }

        public void ObjectRemove(IMapObject _object)
        {
            objects.Remove(_object);
        }

        /// <summary>
        /// The object whose footprint, centred on its place, covers the position, or null.
        /// </summary>
        public IMapObject ObjectAt(Vector3 _position)
        {
            foreach (var pair in objects)
            {
                Vector3 d = _position - pair.Value;
                if (Mathf.Abs(d.x) * 2f <= pair.Key.Size.x && Mathf.Abs(d.z) * 2f <= pair.Key.Size.z)
                    return pair.Key;
            }
            return null;
        }
    }
}
