/*
 * Spawns pooled town cars that drive from a road point near a visible target entity on to
 * OutPoint, keeping the number alive under a cap that grows with player level. Targets grows and
 * shrinks as entities whose category is listed in PossibleTargets become visible or hidden. After
 * a load or re-enable, InitCarSpawn places UnitsOnStart cars on random road points, and the
 * Respanwer coroutine tops up the rest. Each car's OnStop despawns it into the "Mobs" pool and
 * restarts that loop; routine guards against two loops running at once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Pathfinding;
using UnityEngine;
using Mimenia.SDK;
using Mimenia.SDK.Entities;
using Mimenia.SDK.Road;

public class CarSpawner : MonoBehaviour
{
    /// <summary>
    /// Number of cars InitCarSpawn tries to place after a load or re-enable; each one still obeys
    /// the CurrentCount cap.
    /// </summary>
    public int UnitsOnStart = 2;

    [Serializable]
    private class CarLevelSettings
    {
        public int Level;
        public int MaxUnits;

        public CarLevelSettings(int _level, int _maxUnits)
        {
            Level = _level;
            MaxUnits = _maxUnits;
        }
    }

    public TownUnit[] Cars = new TownUnit[0];
    [SerializeField]
    private CarLevelSettings[] Settings;
    public EntityCategory[] PossibleTargets = new EntityCategory[0];

    [NonSerialized]
    public List<Unit> Existing;

    [NonSerialized]
    public List<EntityView> Targets = new List<EntityView>();

    public int CommonCount { get { return Existing.Count; } }
    /// <summary>
    /// Walks Settings from last to first and returns MaxUnits of the first entry whose Level the
    /// player has reached. With entries {Level 1, Max 2} and {Level 5, Max 4}, a level 6 player
    /// gets 4, level 3 gets 2, and level 0 falls through to 1.
    /// </summary>
    public int CurrentCount
    {
        get
        {
            for (var i = Settings.Length - 1; i >= 0; i--)
            {
                if (Player.Current.level >= Settings[i].Level)
                {
                    return Settings[i].MaxUnits;
                }
            }
            return 1;
        }
    }

    [VectorPositioner]
    public Vector3 InPoint;
    [VectorPositioner]
    public Vector3 OutPoint;

    public static CarSpawner Instance;
    Coroutine routine;

    bool isEnabled = true;
    public bool IsEnabled
    {
        get { return isEnabled; }
        set
        {
            // Assigning the current value does nothing, so enabling twice cannot start a second
            // InitCarSpawn.
            if (isEnabled == value) return;
            isEnabled = value;
            
            if (!isEnabled)
            {
                Clear();
            }
            else 
            {
                StartCoroutine(InitCarSpawn());
                Respawn();
            }
        }
    }
    #region Init

    void Awake()
    {
        Instance = this;
        Existing = new List<Unit>(CurrentCount);

        EntityBase.OnEntityVisibility += OnVisible;
        Player.OnBeforeLoad += OnBeforeLoad;
        Player.OnAfterLoaded += OnLoad;
    }

    void OnDestroy()
    {
        // These events are static and would keep calling into a destroyed spawner if left
        // subscribed.
        EntityBase.OnEntityVisibility -= OnVisible;
        Player.OnBeforeLoad -= OnBeforeLoad;
        Player.OnAfterLoaded -= OnLoad;
    }

    void OnBeforeLoad(Player _player, JsonObject _data)
    {
        Targets.Clear();
    }

    void OnVisible(EntityView _entityView, bool _b)
    {
        // Only categories listed in PossibleTargets become car destinations; a hidden entity is
        // removed so no new car is routed to it.
        if (PossibleTargets.IndexOf(_entityView.Entity.EntityData.Category) < 0) return;

        if(_b)
        Targets.Add(_entityView);
        else
        {
            Targets.Remove(_entityView);
        }
    }

    void Clear()
    {
        // Stops both InitCarSpawn and Respanwer; routine is reset so a later Respawn can start a
        // fresh loop.
        StopAllCoroutines();
        routine = null;

        // Iterates backwards, and Despawn unhooks OnStop first, so OnStop cannot edit Existing
        // while this loop walks it.
        for (var i = Existing.Count - 1; i >= 0; i--)
        {
            Despawn(Existing[i]);
        }

        Existing.Clear();
    }

    void OnLoad(Player _player, bool _b)
    {
        Clear();
        Existing = new List<Unit>(CurrentCount + 5);
        StartCoroutine(InitCarSpawn());

        Respawn();
    }

    IEnumerator InitCarSpawn()
    {
        // Road points are copied once before the wait, so every starting car picks from the same
        // snapshot.
        var points = TheRoad.Instance.Points.Values.ToArray();
        yield return new WaitForSeconds(1f);
        // With UnitsOnStart 2, SpawnUnit runs at about 1 s and 3 s. Each call may still do nothing
        // if the cap is reached or there is no target.
        for (var i = UnitsOnStart - 1; i >= 0; i--)
        {
            SpawnUnit(points.GetRandom().PointToWorld3D);
            yield return new WaitForSeconds(2f);
        }
    }

    #endregion

    #region Road Spawn

    TownUnit GetRandomPrefab()
    {
        return Cars.GetRandom();
    }

    void Respawn()
    {
        // The routine check keeps a single Respanwer running. Coroutines cannot start on an
        // inactive object, hence the hierarchy check.
        if (routine == null && gameObject != null && gameObject.activeInHierarchy)
            routine = StartCoroutine(Respanwer());
    }

    void SpawnUnit(Vector3? _position = null)
    {
        if (CommonCount >= CurrentCount) return;

        // Each car heads toward a random visible target; when none is returned, nothing spawns.
        var target = Targets.GetRandom();
        if (target == null) return;

        var townUnitPrefab = GetRandomPrefab();
        if (townUnitPrefab != null)
        {
            var instance = Spawn(townUnitPrefab);
            Existing.Add(instance);
            instance.OnStop += OnStop;
            // Spawn places the instance at the origin, so the position is set here: the given road
            // point, or InPoint when none was passed.
            instance.transform.position = _position.HasValue ? _position.Value : InPoint;
            var graph = AstarPath.active.astarData.gridGraph;
            // Finds the grid node nearest the target, then the road point closest to that node,
            // and sends the car there before OutPoint.
            var ghpos = TheRoad.GetNearestRoadPoint(graph.GetNearest(target.Transform.position).node);
            instance.Move(ghpos, OutPoint);
        }
    }

    IEnumerator Respanwer()
    {
        yield return new WaitForSeconds(1f);

        while (true)
        {
            // Once the cap is reached the loop ends and clears routine; OnStop restarts it when a
            // car leaves.
            if (CommonCount >= CurrentCount)
            {
                routine = null;
                yield break;
            }
            
            SpawnUnit();
            // A tick that finds no target spawns nothing but still waits 20 to 50 seconds before
            // trying again.
            yield return new WaitForSeconds(UnityEngine.Random.Range(20f, 50f));
        }
    }

    void OnStop(Unit _townUnit)
    {
        // Unity's overloaded null check: a car can stop after this spawner is destroyed, and then
        // nothing is done.
        if (this == null) return;
        Despawn(_townUnit);
        Existing.Remove(_townUnit);
        if (_townUnit != null) Respawn();
    }

    #endregion

    #region PoolManager

    TownUnit Spawn(TownUnit _prefab)
    {
        SpawnPool spawnPool;
        // All cars share one pool named "Mobs", created on first use. Prefab pools inside it are
        // keyed by prefab name and preload one instance.
        if (!PoolManager.Pools.TryGetValue("Mobs", out spawnPool))
        {
            spawnPool = PoolManager.Pools.Create("Mobs");
        }

        PrefabPool prefabPool;
        if (!spawnPool.prefabPools.TryGetValue(_prefab.name, out prefabPool))
        {
            prefabPool = new PrefabPool(_prefab.transform) { preloadAmount = 1 };
            spawnPool.CreatePrefabPool(prefabPool);
        }

        var tr = prefabPool.SpawnInstance(Vector3.zero, Quaternion.identity);

        var unit = tr.GetComponent<TownUnit>();
        // Pooled instances are reused, so every spawn runs InitManual again.
        unit.InitManual();

        return unit;
    }

    void Despawn(Unit _instance)
    {
        _instance.OnStop -= OnStop;

        // The car goes back to the pool when it exists and is destroyed otherwise. OnStop is
        // unhooked first so a reused instance does not report to this spawner twice.
        if (PoolManager.Pools.ContainsKey("Mobs"))
        {
            PoolManager.Pools["Mobs"].Despawn(_instance.transform);
        }
        else
        {
            Destroy(_instance.gameObject);
        }
    }

    #endregion
}
