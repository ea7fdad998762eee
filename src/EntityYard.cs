/*
 * Runs a pen that holds a list of animal entities, fills it up to a minimum when it starts, places
 * each animal at a spot inside the pen's view, and passes the animals' job-queue events on to
 * listeners. Init reads the animal type, the minimum and maximum counts, the map footprint and the
 * animator from entity data. Start then creates units and hands each one to UnitAdd, which links
 * it to the pen, places it and subscribes to its queue. GetYardPosition picks a spot from position
 * markers on the view, from the path's default positions, or from a random point on the path.
 * Serialize writes unit IDs under "un", and AfterDeserialize looks them up and adds them again
 * through UnitAdd.
 */
using System;
using System.Collections.Generic;
using Mimenia.SDK;
using Mimenia.SDK.Entities;
using JetBrains.Annotations;
using UnityEngine;

[RequireComponent(typeof(ComponentMapObject), typeof(ComponentFilter))]
public class EntityYard : EntityBase
{
    /// <summary>
    /// Every unit created in Start is built from this data. It is read from the "animal" value, and
    /// a missing value only logs an error.
    /// </summary>
    [NonSerialized]
    public EntityData UnitType;

    [NonSerialized]
    public Vector2 YardSize;

    [NonSerialized]
    public int MinUnits;

    /// <summary>
    /// UnitAdd rejects units once the count reaches this value. With the default of 0, every add is
    /// refused, including the units Start creates.
    /// </summary>
    [NonSerialized]
    public int MaxUnits;

    [NonSerialized]
    public List<EntityAnimal> Units = new List<EntityAnimal>();

    protected ComponentMapObjectData Map;

    protected ComponentAnimatorData Anim;

    /// <summary>
    /// Each GetPath call overwrites this. GetYardPosition reads its DefaultPositions straight after
    /// calling GetPath.
    /// </summary>
    public UnitPathMono PathData { get; set; }

    public event Action<EntityAnimal> OnFed;

    public event Action<EntityAnimal, EntityJob> OnProduce;

    protected override void Init()
    {
        base.Init();
        UnitType = EntityData.GetValue<EntityData>("animal", null);
        if (UnitType == null)
            Debug.LogError("EntityYard lacks FilterValues with 'animal' param");
        MinUnits = EntityData.GetValue<int>("min", 0);
        MaxUnits = EntityData.GetValue<int>("max", 0);
        Map = GetData<ComponentMapObjectData>();
        // The map's x and z sizes give the pen's footprint on the ground plane.
        YardSize = new Vector2(Map.MapSize.x, Map.MapSize.z);
        Anim = GetData<ComponentAnimatorData>();
    }

    public override void Start()
    {
        base.Start();
        // Counting starts from the units already in the list. For example, 2 units with a minimum
        // of 5 creates 3 more.
        for (int i = Units.Count; i < MinUnits; ++i)
        {
            // The cast assumes that UnitType creates an EntityAnimal.
            EntityAnimal unit = (EntityAnimal)Create(UnitType, ViewObjectPosition, null, Controller);
            unit.ViewObjectCreate();
            UnitAdd(unit);
        }
    }


    public bool UnitExist(EntityAnimal _unit)
    {
        return Units.Contains(_unit);
    }

    public virtual void UnitAdd(EntityAnimal _unit, bool _asNewUnit = true)
    {
        // A null unit, a duplicate or a full pen returns silently, and the unit is neither linked
        // nor placed.
        if (_unit == null || UnitExist(_unit) || Units.Count >= MaxUnits) return;
        // The unit leaves its old pen first, so that pen's handlers are unsubscribed and its
        // events are not raised twice.
        if (_unit.Yard != null) _unit.Yard.UnitRemove(_unit);
        Units.Add(_unit);
        _unit.Parent = this;
        _unit.Yard = this;
        // The unit is passed as the exception, so the spot it already holds counts as free.
        _unit.ViewObjectWorldPosition = GetYardPosition(_unit);
        var q = _unit.GetData<ComponentJobQueueData>();
        q.OnProduceBegin += DidFed;
        q.OnProduceFinish += DidProduce;
        if (Anim != null)
        {
            // Animation handlers are added only when an animator exists, and UnitRemove checks the
            // same condition before removing them.
            q.OnProduceEnqueue += UpdateAnimation;
            q.OnProduceFinish += UpdateAnimation;
        }
    }

    private void UpdateAnimation([CanBeNull] ComponentJobQueueData _data, [CanBeNull] EntityJob _job)
    {
        // "on" stays true while any unit in the pen has a job queued; a pen without an animator
        // has nothing to set.
        if (Anim != null)
            Anim.SetBool("on", Units.Find(t => t.GetData<ComponentJobQueueData>().GotJob()) != null);
    }

    /// <summary>
    /// Detaches exactly the handlers that UnitAdd attached. Removing a handler that was never added
    /// is a no-op in C#.
    /// </summary>
    public virtual void UnitRemove(EntityAnimal _unit)
    {
        var q = _unit.GetData<ComponentJobQueueData>();
        q.OnProduceBegin -= DidFed;
        q.OnProduceFinish -= DidProduce;
        Units.Remove(_unit);
        if (Anim != null)
        {
            q.OnProduceEnqueue -= UpdateAnimation;
            q.OnProduceFinish -= UpdateAnimation;
        }
    }

    /// <summary>
    /// Runs when a unit's queue begins producing. It refreshes the "on" flag and raises OnFed with
    /// that unit.
    /// </summary>
    private void DidFed(ComponentJobQueueData _componentJobQueueData, EntityJob _entityJob)
    {
        UpdateAnimation(null, null);
        OnFed.Execute((EntityAnimal)_componentJobQueueData.Entity);
    }

    private void DidProduce(ComponentJobQueueData _componentJobQueueData, EntityJob _entityJob)
    {
        OnProduce.Execute((EntityAnimal)_componentJobQueueData.Entity, _entityJob);
    }

    /// <summary>
    /// Looks up the UnitPathMono under the view on every call. The result is null when there is no
    /// view or no such component.
    /// </summary>
    public UnitPath GetPath()
    {
        if (ViewObject == null) return null;
        PathData = ViewObject.GetComponentInChildren<UnitPathMono>();
        return PathData != null ? PathData.Path : null;
    }

    /// <summary>
    /// Makes up to five attempts. Without a path, the first free marker under the view wins. If no
    /// marker is free, every pass fails the same way and the starting random point is returned.
    /// With a path, a free default position is reserved; otherwise a random point on a random path
    /// node is accepted only if no other unit is within a squared distance of 0.8, which is about
    /// 0.89 units.
    /// </summary>
    public Vector3 GetYardPosition(EntityAnimal _except = null)
    {
        int iter = 0;
        // This point is returned if no attempt succeeds.
        Vector3 point = YardSize.RandomXZ(-0.4f, 0.4f);
        var needFindPoint = false;

        // The post-increment against 5 allows passes with iter from 0 to 4, so five passes.
        while (iter++ < 5)
        {
            UnitPath path = GetPath();

            if (path == null)
            {
                if (ViewObject != null)
                {
                    var positions = ViewObject.GetComponentsInChildren<UnitPathPosition>().ToList();

                    if (positions != null && positions.Count > 0)
                    {
                        // Free spots and the unit's own qualify; as below, its old spot is freed
                        // and the chosen one kept as its idle position.
                        var available = positions.FindAll(x => !x.IsOccupied || _except != null && x == _except.idlePosition);

                        if (available.Count > 0)
                        {
                            var anyPosition = available.GetRandom();
                            // The old spot is released before the new one is taken. If both are
                            // the same marker, it ends up occupied again.
                            if (_except != null && _except.idlePosition != null) _except.idlePosition.IsOccupied = false;
                            anyPosition.IsOccupied = true;
                            if (_except != null)
                            {
                                _except.idlePosition = anyPosition;
                                _except.ViewObjectTransform.localRotation = anyPosition.transform.localRotation;
                                // This branch multiplies the unit's scale by the marker's scale,
                                // whereas the default-position branch below replaces the scale
                                // outright.
                                _except.ViewObjectTransform.localScale = Vector3.Scale(_except.ViewObjectTransform.localScale, anyPosition.transform.localScale);
                            }
                            return anyPosition.Center;
                        }
                    }
                }

                needFindPoint = true;
            }
            else
            {
                // Only the unit itself reserves a spot. When no unit is given, the spot is
                // returned but not marked occupied.
                var position = PathData.DefaultPositions.FindAll(x => !x.IsOccupied || _except != null && x == _except.idlePosition).GetRandom();

                if (position != null)
                {
                    if (_except != null)
                    {
                        if (_except.idlePosition != null) _except.idlePosition.IsOccupied = false;
                        position.IsOccupied = true;
                        _except.idlePosition = position;
                        _except.ViewObjectTransform.localScale = position.transform.localScale;
                    }

                    return position.Center;
                }
                var node = path.GetRandom();
                point = node.GetRandomPoint();
                needFindPoint = false;
                foreach (var unit in Units)
                {
                    if (_except == unit) continue;

                    if ((unit.ViewObjectWorldPosition - point).sqrMagnitude < 0.8f)
                    {
                        // A crowded point sends the loop to another try.
                        needFindPoint = true;
                        break;
                    }
                }
            }

            if (!needFindPoint) break;
        }

        return point;
    }

    /// <summary>
    /// Every unit view is created before any unit is placed, because placement sets the view's
    /// transform.
    /// </summary>
    protected override void OnViewEnable()
    {
        base.OnViewEnable();
        foreach (var unit in Units)
        {
            unit.ViewObjectCreate();
        }
        foreach (var unit in Units)
        {
            unit.ViewObjectWorldPosition = GetYardPosition(unit);
        }

        ViewObject.ChildNode.gameObject.AddComponent<SortingGroupSorter>();

        UpdateAnimation(null, null);
    }

    /// <summary>
    /// Only units whose Yard is this pen are saved, and only by their ID.
    /// </summary>
    public override JsonObject Serialize()
    {
        JsonObject data = base.Serialize();
        var list = new JsonArray(Units.Count);
        foreach (var unit in Units)
        {
            if (unit.Yard == this)
                list.Add(unit.ID);
        }
        data["un"] = list;
        return data;
    }

    public override void AfterDeserialize(JsonObject _data)
    {
        base.AfterDeserialize(_data);
        var units = _data.Get<JsonArray>("un");
        if (units != null)
        {
            foreach (object o in units)
            {
                // Each stored ID is cast to ushort and looked up. An entity that is missing or not
                // an animal becomes null, which UnitAdd ignores. MaxUnits still caps how many
                // units are restored.
                UnitAdd(Controller.GetEntityByID(o.Cast<ushort>()) as EntityAnimal, false);
            }
        }
    }
}
