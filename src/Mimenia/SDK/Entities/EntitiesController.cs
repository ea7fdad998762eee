using System.Collections.Generic;
using UnityEngine;

namespace Mimenia.SDK.Entities
{
    /// <summary>
    /// The player's entities: lookups, updates (every frame, and once a second) and save/load.
    /// </summary>
    public class EntitiesController
    {
        private readonly List<EntityBase> entities = new List<EntityBase>();
        private int lastId;
        private float second;

        public Player Player { get; private set; }

        public bool Loading { get; private set; }

        public EntitiesController(Player _player)
        {
            Player = _player;
        }

        public IList<EntityBase> All
        {
            get { return entities; }
        }

        internal int NextId()
        {
            return ++lastId;
        }

        internal void Add(EntityBase _entity)
        {
            entities.Add(_entity);
            lastId = Mathf.Max(lastId, _entity.ID);
        }

        internal void Remove(EntityBase _entity)
        {
            entities.Remove(_entity);
        }

        /// <summary>
        /// Where the entity stands in the town as first laid out; this town has no such layout, so
        /// every entity is saved.
        /// </summary>
        public static Vector3? GetDefaultPosition(int _id)
        {
            return null;
        }

        public EntityBase Create(EntityData _data, Vector3 _position)
        {
            return EntityBase.Create(_data, _position, null, this);
        }

        #region Lookups

        public List<EntityBase> GetEntities()
        {
            return new List<EntityBase>(entities);
        }

        /// <summary>
        /// The entities of the category whose first recipe makes an item of the same groups.
        /// </summary>
        public List<EntityBase> GetEntities(EntityCategory _category, int _tagMask)
        {
            return entities.FindAll(t =>
            {
                if (t.EntityData.Category != _category)
                    return false;
                var jobs = t.GetData<ComponentJobQueueData>();
                return jobs != null && jobs.Settings.RecipeList.Count > 0 && jobs.Settings.RecipeList[0].Item.Data.TagMask == _tagMask;
            });
        }

        public List<T> GetEntities<T>() where T : class
        {
            var list = new List<T>();
            foreach (var entity in entities)
                if (entity is T)
                    list.Add(entity as T);
            return list;
        }

        public T GetEntity<T>() where T : class
        {
            foreach (var entity in entities)
                if (entity is T)
                    return entity as T;
            return null;
        }

        public EntityBase GetEntity(EntityData _data)
        {
            return entities.Find(t => t.EntityData == _data);
        }

        public EntityBase GetEntity(string _name)
        {
            return entities.Find(t => t.EntityData.name == _name);
        }

        public EntityBase GetEntityByID(int _id)
        {
            return entities.Find(t => t.ID == _id);
        }

        #endregion

        public void Update(float _delta)
        {
            second += _delta;
            bool isSecond = second >= 1f;
            if (isSecond)
                second -= 1f;
            foreach (var entity in entities.ToArray())
                entity.Update(_delta, isSecond);
        }

        #region Save

        /// <summary>
        /// Temporary entities, such as a collectable on its way out, are not saved.
        /// </summary>
        public JsonArray Serialize()
        {
            var data = new JsonArray();
            foreach (var entity in entities)
                if (!entity.IsTemporary)
                    data.Add(entity.Serialize());
            return data;
        }

        /// <summary>
        /// Replaces the town with the saved one; every entity's Start runs after all are loaded.
        /// </summary>
        public void Deserialize(JsonArray _data)
        {
            Clear();
            Loading = true;
            var loaded = new List<KeyValuePair<EntityBase, JsonObject>>();
            foreach (JsonObject saved in _data)
                loaded.Add(new KeyValuePair<EntityBase, JsonObject>(EntityBase.Create(EntityDatabase.instance[saved.Get("e", 0)], Vector3.zero, saved, this), saved));
            foreach (var pair in loaded)
                pair.Key.AfterDeserialize(pair.Value);
            Loading = false;
            foreach (var entity in entities.ToArray())
                entity.Start();
        }

        public void Clear()
        {
            foreach (var entity in entities.ToArray())
                entity.Destroy(true);
            lastId = 0;
        }

        #endregion
    }
}
