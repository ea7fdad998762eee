using System;
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

namespace Mimenia.SDK.Entities
{
    /// <summary>
    /// An entity kind: its behaviour class, view prefab and component settings. Packs are its
    /// level steps; without packs the entry itself is its one pack.
    /// </summary>
    [Serializable]
    public class EntityData : DatabaseEntry
    {
        [Flags]
        public enum CanBuyResult
        {
            Success = 0,
            FailInsufficientLevel = 1,
            FailMaxCount = 2
        }

        public Sprite icon;
        public GameObject prefab;
        public TypeSerialized Behaviour;
        public int Level = 1;
        public int maxSelfCount = 1;
        public List<EntityData> Packs = new List<EntityData>();
        public List<ComponentSettingsBase> Settings = new List<ComponentSettingsBase>();

        /// <summary>
        /// What building or finishing one costs; null when nothing.
        /// </summary>
        public EntityBuildData Build;

        /// <summary>
        /// The behaviour's inspector values, set on each entity made of this entry.
        /// </summary>
        public JsonElement Values;

        public static implicit operator bool(EntityData _data)
        {
            return _data != null;
        }

        public Type GetBehaviour()
        {
            var db = EntityDatabase.instance;
            var category = db.GetSettings(Category);
            return Behaviour != null ? Behaviour.Type
                : category != null && category.CustomBehaviour != null ? category.CustomBehaviour.Type
                : db.DefaultBehaviour != null ? db.DefaultBehaviour.Type
                : typeof(EntityDefault);
        }

        /// <summary>
        /// The last pack open at _level; with none open, FailInsufficientLevel is added to result
        /// (never cleared) and null returned.
        /// </summary>
        public EntityData GetPackLast(ref CanBuyResult result, int level)
        {
            EntityData last = null;
            foreach (var pack in Packs.Count > 0 ? Packs : new List<EntityData> { this })
                if (pack.Level <= level)
                    last = pack;
            if (last == null)
                result |= CanBuyResult.FailInsufficientLevel;
            return last;
        }

        public EntityBuildData GetPack(Player _player)
        {
            return Build;
        }

        /// <summary>
        /// A named number of the entity's filter values, as T; an entry type reads it as that
        /// entry's id.
        /// </summary>
        public T GetValue<T>(string _key, T _default)
        {
            var filter = GetSettings<ComponentFilterSettings>();
            var values = filter == null ? null : filter.GetValue<FilterValuesLocalData>();
            var value = values == null ? null : values.Values.Find(t => t.Key == _key);
            if (value == null)
                return _default;
            if (typeof(DatabaseEntry).IsAssignableFrom(typeof(T)))
                return (T) (object) Database.Find(typeof(T), (int) value.Number);
            return (T) Convert.ChangeType(value.Number, typeof(T));
        }

        public T GetSettings<T>() where T : ComponentSettingsBase
        {
            foreach (var settings in Settings)
                if (settings is T)
                    return (T) settings;
            return null;
        }

        /// <summary>
        /// The entity's own settings for the component, else its category's defaults.
        /// </summary>
        public ComponentSettingsBase GetSettings(iComponent _component)
        {
            var settings = Settings.Find(t => t.Owner == _component);
            return settings != null ? settings : _component.GetDefaults(category);
        }

        /// <summary>
        /// The components of the entity's settings, of its category and those its behaviour
        /// requires.
        /// </summary>
        public List<iComponent> GetComponents()
        {
            var components = new List<ScriptableObject>();
            foreach (var settings in Settings)
                components.Add((ScriptableObject) settings.Owner);
            var category = EntityDatabase.instance.GetSettings(Category);
            if (category != null)
                foreach (var component in category.Components)
                    if (!components.Contains(component))
                        components.Add(component);
            EntityDatabase.CategorySettings.CheckRequiredComponents(GetBehaviour(), components);
            return components.ConvertAll(t => (iComponent) t);
        }

        /// <summary>
        /// Ties the loaded settings to the database's components.
        /// </summary>
        public override void OnLoaded(Database _database)
        {
            foreach (var settings in Settings)
                settings.Attach(_database.Components.RequestComponent(ComponentType(settings.GetType())), category);
        }

        private static Type ComponentType(Type _settings)
        {
            foreach (var type in typeof(EntityData).Assembly.GetTypes())
                if (!type.IsAbstract && typeof(iComponent).IsAssignableFrom(type) && type.BaseType.IsGenericType
                    && type.BaseType.GetGenericArguments()[0] == _settings)
                    return type;
            throw new ArgumentException("No component has settings " + _settings.Name);
        }
    }
}
