using System;
using System.Collections.Generic;
using Mimenia.SDK.Entities;
using UnityEngine;

/// <summary>
/// A walker: goes from node to node of a path, or between random points of an area, waiting a
/// while at each stop; it keeps clear of the others it is given.
/// </summary>
public class Unit : MonoBehaviour
{
    public UnitAppearance appearancePrefab;
    public UnitAppearance appearance { get; protected set; }
    private EntityView view;

    public EntityView View
    {
        get { return view != null ? view : (view = GetComponentInParent<EntityView>()); }
    }

    public event Action<Unit> OnStop;

    private UnitPath path;
    private UnitPathPosition node;
    private UnitPathPosition previousNode;
    private bool walkingArea;
    private Vector3 areaCenter;
    private Vector2 areaSize;
    private bool walking;
    private Vector3 destination;
    private float waitUntil;

    protected virtual void Awake()
    {
        InitManual();
    }

    /// <summary>
    /// Looks up the appearance; for units added in code.
    /// </summary>
    public void InitManual()
    {
        if (appearance == null) appearance = GetComponentInChildren<UnitAppearance>();
    }

    public void SetupAppearance()
    {
        appearance = Instantiate(appearancePrefab, transform);
    }

    #region Walking

    public void MoveAround(UnitPath _path, UnitPathPosition _start = null)
    {
        path = _path;
        walkingArea = false;
        previousNode = null;
        node = _start ?? path.GetNext(null, null);
        GoTo(node != null ? node.GetRandomPoint() : transform.position);
    }

    public void MoveAroundGlobal(Vector3 _center, Vector2 _size)
    {
        path = null;
        walkingArea = true;
        areaCenter = _center;
        areaSize = _size;
        GoTo(RandomAreaPoint());
    }

    public void StopWalking()
    {
        path = null;
        walkingArea = false;
        walking = false;
    }

    /// <summary>
    /// Stands still for the given seconds, then walks on.
    /// </summary>
    public void Pause(int _seconds)
    {
        waitUntil = Time.time + _seconds;
    }

    void GoTo(Vector3 _point)
    {
        destination = _point;
        walking = true;
    }

    Vector3 RandomAreaPoint()
    {
        return areaCenter + new Vector3((UnityEngine.Random.value - .5f) * areaSize.x, 0, (UnityEngine.Random.value - .5f) * areaSize.y);
    }

    protected virtual void Update()
    {
        if (!walking || Time.time < waitUntil) return;

        Vector3 step = Vector3.MoveTowards(transform.position, destination, GetSpeed() * Time.deltaTime);
        foreach (var other in GetOthers())
        {
            if (other != this && (other.transform.position - step).magnitude < GetHalfSize() * 2) return;
        }
        transform.position = step;
        if ((destination - step).sqrMagnitude > 1e-6f) return;

        OnStop.Execute(this);
        if (path != null && node != null)
        {
            waitUntil = Time.time + UnityEngine.Random.Range(node.Wait.Left, node.Wait.Right);
            var next = path.GetNext(node, previousNode);
            previousNode = node;
            node = next;
            if (node != null) GoTo(node.GetRandomPoint());
            else walking = false;
        }
        else if (walkingArea)
        {
            waitUntil = Time.time + UnityEngine.Random.Range(2f, 4.5f);
            GoTo(RandomAreaPoint());
        }
        else
        {
            walking = false;
        }
    }

    #endregion

    protected virtual float GetHalfSize()
    {
        return 0.25f;
    }

    protected virtual float GetSpeed()
    {
        return 1f;
    }

    protected virtual List<Unit> GetOthers()
    {
        return new List<Unit>();
    }
}
