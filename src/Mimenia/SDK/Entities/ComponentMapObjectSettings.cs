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
    }
}
