/*
 * Base for component types kept as ScriptableObjects, generic over their settings and per-entity
 * data types. It creates data objects, keeps default settings per category, and tracks the data
 * objects subscribed to it at run time.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Mimenia.SDK.Entities
{
    public abstract class ComponentBase<TSettings, TData> : ScriptableObject, iComponent
        where TSettings : ComponentSettingsBase
        where TData : iComponentData, new()
    {
        [SerializeField]
        private List<TSettings> defaults = new List<TSettings>();

        [NonSerialized]
        protected readonly List<TData> Subscribers = new List<TData>();

        public virtual string NameShort()
        {
            return GetType().Name;
        }

        public virtual string NameFull()
        {
            return GetType().Name;
        }

        public virtual void OnCreate()
        {
        }

        public Type SettingsType
        {
            get { return typeof(TSettings); }
        }

        public UpdateEvent Updates
        {
            get
            {
                // Read through reflection on each access; inherited attributes count, and without
                // one the component has no update event.
                var attr = GetType().GetCustomAttribute<ComponentUpdateAttribute>(true);
                return attr == null ? UpdateEvent.None : attr.Event;
            }
        }

        public iComponentData CreateData()
        {
            return new TData();
        }

        /// <summary>
        /// The category's default settings, made on first request.
        /// </summary>
        public ComponentSettingsBase GetDefaults(byte _category)
        {
            // The first call for a category creates settings, attaches them to this component and
            // stores them; later calls return the same object.
            var settings = defaults.Find(t => t.GetCategory() == _category);
            if (settings == null)
            {
                settings = CreateInstance<TSettings>();
                settings.Attach(this, _category);
                defaults.Add(settings);
            }
            return settings;
        }

        public void Subscribe(iComponentData _data)
        {
            // Throws InvalidCastException for data of another type.
            Subscribers.Add((TData) _data);
        }

        public void Unsubscribe(iComponentData _data)
        {
            Subscribers.Remove((TData) _data);
        }
    }
}
