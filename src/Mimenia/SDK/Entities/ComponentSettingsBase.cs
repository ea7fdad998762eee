using UnityEngine;

namespace Mimenia.SDK.Entities
{
    /// <summary>
    /// Settings of one component, for one entity or as the defaults of an entity category.
    /// </summary>
    public class ComponentSettingsBase : ScriptableObject, iComponentSettings
    {
        [SerializeField]
        private byte category;

        public iComponent Owner { get; private set; }

        public virtual bool AllowUniqueSettings
        {
            get { return true; }
        }

        public byte GetCategory()
        {
            return category;
        }

        public void Attach(iComponent _owner, byte _category)
        {
            Owner = _owner;
            category = _category;
        }
    }
}
