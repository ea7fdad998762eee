/*
 * An entity definition database answers lookups by id, name, category and behaviour type. It
 * reports which entities produce or use an item, and it builds a per-level news report. Producer
 * and produced lookups first use serialized arrays indexed by item or entity id. For ids outside
 * those arrays they scan every entry's job-queue recipes instead. Per-category settings carry
 * icons, behaviours and component lists, and CheckRequiredComponents tops those lists up from
 * RequireComponent attributes. The shared instance comes from DataManager.
 */
using Mimenia.SDK;
using Mimenia.SDK.Entities;
using Mimenia.SDK.Plugins;
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using UnityEngine;
using Object = UnityEngine.Object;

public class EntityDatabase : Database
{
    /// <summary>
    /// Wraps a list so an array of lists can be serialized. Implicit conversions let GetProducer
    /// read the first entity and GetProducers read the whole list from the same value.
    /// </summary>
    [Serializable]
    private class ProducerInfo
    {
        public List<EntityData> List = new List<EntityData>();

        public static implicit operator ProducerInfo(List<EntityData> _list)
        {
            return new ProducerInfo { List = _list };
        }

        public static implicit operator EntityData(ProducerInfo _info)
        {
            return _info == null ? null : _info.List.First();
        }

        public static implicit operator List<EntityData>(ProducerInfo _info)
        {
            return _info == null ? null : _info.List;
        }
    }

    /// <summary>
    /// Same wrapper pattern for items produced by an entity.
    /// </summary>
    [Serializable]
    private class ProducedInfo
    {
        public List<ItemData> List = new List<ItemData>();

        public static implicit operator ProducedInfo(List<ItemData> _list)
        {
            return new ProducedInfo { List = _list };
        }

        public static implicit operator ItemData(ProducedInfo _info)
        {
            return _info == null ? null : _info.List.First();
        }

        public static implicit operator List<ItemData>(ProducedInfo _info)
        {
            return _info == null ? null : _info.List;
        }
    }

    [Serializable]
    public class CategorySettings
    {
        public Sprite Icon;
        public TypeSerialized CustomBehaviour;
        public EntityCategory category;
        public EntityCategory parentCategory;
        public List<ScriptableObject> Components = new List<ScriptableObject>();

        /// <summary>
        /// Reads RequireComponent attributes, including inherited ones, from the behaviour type.
        /// Each non-null type in the three slots is resolved to a shared component from the
        /// database's Components. The component is appended only if it is not already in the list.
        /// </summary>
        public static void CheckRequiredComponents(Type _script, List<ScriptableObject> _components)
        {
            if (_script == null)
                return;

            if (!_script.IsDefined(typeof(RequireComponent), true))
                return;

            var attrs = _script.GetCustomAttributes(typeof(RequireComponent), true);
            foreach (RequireComponent attr in attrs)
            {
                Type[] types = { attr.m_Type0, attr.m_Type1, attr.m_Type2 };
                foreach (Type type in types)
                {
                    if (type == null)
                        continue;
                    var comp = (ScriptableObject)instance.Components.RequestComponent(type);
                    if (_components.IndexOf(comp) < 0)
                        _components.Add(comp);
                }
            }
        }
    }

    [SerializeField]
    private ProducerInfo[] producers = new ProducerInfo[0];

    [SerializeField]
    private ProducedInfo[] produced = new ProducedInfo[0];

    public List<CategorySettings> categorySettings = new List<CategorySettings>();

    public TypeSerialized DefaultBehaviour;

    public int maxRecepies;

    public int storeId = 1;

    public CategorySettings GetSettings(EntityCategory _category)
    {
        return categorySettings.Find(t => t.category == _category);
    }

    /// <summary>
    /// What becomes new when the player reaches a level: new entities, capacity increases, new
    /// recipes and unlockables.
    /// </summary>
    public class NewsReport
    {
        public List<EntityData> NewEntities = new List<EntityData>();
        public List<ItemData> NewReceipes = new List<ItemData>();
        public List<EntityCapacity> IncreasedCapacity = new List<EntityCapacity>();
        public List<EntityData> Unlocked = new List<EntityData>();

        public struct EntityCapacity
        {
            public EntityData Entity;
            public int Count;

            public EntityCapacity(EntityData _entity, int _count)
            {
                Entity = _entity; Count = _count;
            }
        }
    }

    /// <summary>
    /// Compares each entry's pack at _level with the one at _level - 1. If there was none before,
    /// or it failed on level, the entity is new. If the pack changed, the report records the
    /// capacity growth, so a maxSelfCount of 2 rising to 3 gives a Count of 1. Recipes are listed
    /// only when their level equals _level exactly.
    /// </summary>
    public static NewsReport GetNews(int _level)
    {
        var rep = new NewsReport();
        foreach (EntityData t in instance.entries)
        {
            var res = EntityData.CanBuyResult.Success;
            var ed = t.GetPackLast(ref res, _level);
            // Skips entities that are not available at this level yet.
            if (ed == null || res.CheckFlag(EntityData.CanBuyResult.FailInsufficientLevel))
                continue;

            var ed2 = t.GetPackLast(ref res, _level - 1);
            if (ed != ed2 || res.CheckFlag(EntityData.CanBuyResult.FailInsufficientLevel))
                if (ed2 == null || res.CheckFlag(EntityData.CanBuyResult.FailInsufficientLevel))
                    rep.NewEntities.Add(t);
                else
                    rep.IncreasedCapacity.Add(new NewsReport.EntityCapacity(t, ed.maxSelfCount - ed2.maxSelfCount));

            var cjqs = t.GetSettings<ComponentJobQueueSettings>();
            if (cjqs != null)
                foreach (var r in cjqs.RecipeList)
                {
                    if (r.Level != _level)
                        continue;

                    rep.NewReceipes.Add(r.Item.Data);
                }
        }

        // Only unlockables the current player already has are checked, and AddOnce keeps each
        // entity data once.
        var unlockables = Player.Current.Entities.GetEntities<IUnlockable>();
        foreach (var unlockable in unlockables)
            if (unlockable.GetUnlockLevel() == _level)
                rep.Unlocked.AddOnce(((EntityBase)unlockable).EntityData);

        return rep;
    }

    /// <summary>
    /// Gives null when the entry is not EntityData.
    /// </summary>
    public new EntityData this[int id]
    {
        get { return base[id] as EntityData; }
    }

    public EntityData this[string _name]
    {
        // Linear search that returns the first entry with that name.
        get { return entries.Find(e => e.name == _name) as EntityData; }
    }

    [CanBeNull]
    public EntityData GetProducer(int _itemId)
    {
        // Ids inside the precomputed array use it; any other id falls back to scanning recipes.
        return producers.IsInRange(_itemId) ? 
            producers[_itemId] : FindProducer(_itemId);
    }

    [CanBeNull]
    public List<EntityData> GetProducers(int _itemId)
    {
        return producers.IsInRange(_itemId) ? 
            producers[_itemId] : FindProducer(_itemId);
    }

    /// <summary>
    /// Returns null for negative ids or when no entity has a recipe for the item. Recipes with a
    /// negative Time are not counted as producing.
    /// </summary>
    private ProducerInfo FindProducer(int _itemId)
    {
        if (_itemId < 0)
            return null;

        ProducerInfo info = null;

        foreach (EntityData entity in entries)
        {
            var cjqs = entity.GetSettings<ComponentJobQueueSettings>();
            if (cjqs == null)
                continue;

            var r = cjqs.GetRecipe(_itemId);
            if (r == null || r.Time < 0)
                continue;

            if (info == null)
                info = new ProducerInfo();
            info.List.Add(entity);
        }
        return info;
    }

    public List<ItemData> GetProduced(int _entityId)
    {
        return produced.IsInRange(_entityId) ? 
            produced[_entityId] : FindProduced(_entityId);
    }

    /// <summary>
    /// Null when the entity id resolves to nothing. An entity without job-queue settings gives an
    /// empty list, not null. AddOnce keeps each item once.
    /// </summary>
    private ProducedInfo FindProduced(int _entityId)
    {
        var entity = this[_entityId];
        if (entity == null)
            return null;

        var info = new ProducedInfo();
        var cjqs = entity.GetSettings<ComponentJobQueueSettings>();

        if (cjqs != null)
            foreach (var r in cjqs.RecipeList)
            {
                if (r.Time < 0)
                    continue;

                info.List.AddOnce(r.Item.Data);
            }
        return info;
    }

    /// <summary>
    /// Always scans all entries, with no precomputed lookup.
    /// </summary>
    public List<EntityData> GetUsers(int itemID)
    {
        var ed = new List<EntityData>();

        foreach (EntityData entity in entries)
        {
            var jqs = entity.GetSettings<ComponentJobQueueSettings>();
            if (jqs != null && jqs.GotRecipe(itemID))
                ed.Add(entity);
        }
        return ed;
    }

    public DatabaseEntry GetByName(string pName)
    {
        return entries.Find(e => e.name.Equals(pName));
    }

    public List<DatabaseEntry> GetByCategory(EntityCategory cat)
    {
        return entries.FindAll(e => e.Category == cat);
    }

    public List<DatabaseEntry> GetByCategory(params EntityCategory[] cat)
    {
        return entries.FindAll(e => cat.Contains(e.Category));
    }

    /// <summary>
    /// Matches entries whose behaviour type is TBehaviour or derives from it.
    /// </summary>
    public List<DatabaseEntry> GetByBehaviour<TBehaviour>() where TBehaviour : EntityBase
    {
        return entries.FindAll(e => typeof(TBehaviour).IsAssignableFrom((e as EntityData).GetBehaviour()));
    }

    public static EntityDatabase instance
    {
        get { return DataManager.entities; }
    }

    public interface IStation
    {
        EntityPort.Request[] GetRequests();
        int Cooldown { get; }
        long NextArriveTime { get; }
        bool SpeedUp();
        GameObject GetViewObject();
        string GetTitleTag { get; }
        string GetArriveTag { get; }
        string GetButtonTag { get; }
    }

    public interface IUnlockable
    {
        int GetUnlockLevel();
        bool IsRepaired { get; }
        event Action<IUnlockable> OnRepaired;
    }

    /// <summary>
    /// Casts the byte to EntityCategory; a value with no named member prints as its number.
    /// </summary>
    public override string GetCategory(byte _index)
    {
        return ((EntityCategory) _index).ToString();
    }
}
