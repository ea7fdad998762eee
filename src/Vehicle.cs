/*
 * Moves a vehicle along a node list in one coroutine, by distance travelled rather than node by
 * node. Summon and Send build the list and hand it to Set, which cancels any running move or wait,
 * makes the vehicle unavailable and starts Move. When Move ends, PathDone either makes the vehicle
 * available and raises the return events, or, after a Send, waits for ReturnTime and summons it
 * back. moveRoutine holds both the move and that wait, so only one of them runs at a time.
 */
using System;
using System.Collections;
using Mimenia.SDK.Tools;
using UnityEngine;

/// <summary>
/// Travels a BezierPath over time: Summon brings it along the nodes to its stop, where it is
/// available; Send takes it back along the reversed nodes.
/// </summary>
public class Vehicle : ClickerObjectBase
{
    public delegate void EventHandler();

    public BezierPath path = new BezierPath();

    public bool available { get; set; }
    public bool IsGoingBack { get; set; }
    public bool IsPathReversed { get; set; }
    public float speed { get; set; }
    public long ReturnTime { get; set; }
    public Easing.EaseFunction PathEasing { get; set; }

    public event Action onReturn;
    public EventHandler onReturnOnce { get; set; }

    public virtual bool unlocked
    {
        get { return true; }
    }

    bool wiggle = true;
    bool tilt = true;
    Coroutine moveRoutine;

    #region Unity

    protected virtual void Awake()
    {
        if (speed <= 0)
            speed = 5f;
        if (PathEasing == null)
            PathEasing = Easing.linear;
    }

    /// <summary>
    /// A vehicle starts away, at the far end of its path, until it is summoned.
    /// </summary>
    protected virtual void Start()
    {
        if (moveRoutine == null && !available && path.count > 0)
            transform.position = path[0];
    }

    #endregion

    #region Travel

    public virtual void Send(EventHandler _onReturn = null)
    {
        // Only a vehicle standing at its stop can be sent; one already moving was made unavailable
        // by PathBegin and is ignored.
        if (!available || !unlocked)
            return;

        IsGoingBack = true;
        IsPathReversed = true;
        onReturnOnce = _onReturn;
        Set(path.reverseNodes);
    }

    public void Summon()
    {
        Summon(null, 0);
    }

    /// <summary>
    /// Brings the vehicle in along its path from the node _startNode on.
    /// </summary>
    public void Summon(EventHandler _onReturn, int _startNode = 0)
    {
        if (!unlocked)
            return;

        onReturnOnce = _onReturn;
        IsGoingBack = false;
        IsPathReversed = false;
        // With five nodes and _startNode 2, the copy holds nodes 2, 3 and 4.
        var nodes = new Transform[path.count - _startNode];
        Array.Copy(path.nodes, _startNode, nodes, 0, nodes.Length);
        Set(nodes);
    }

    protected virtual void Set(Transform[] _currentPath)
    {
        if (moveRoutine != null)
            StopCoroutine(moveRoutine);
        PathBegin();
        moveRoutine = StartCoroutine(Move(_currentPath));
    }

    IEnumerator Move(Transform[] _path)
    {
        yield return StartPathPrepareRoutine(_path);

        var length = 0f;
        for (int i = 1; i < _path.Length; i++)
            length += Vector3.Distance(_path[i - 1].position, _path[i].position);

        // Speed is distance per second: segments of 3 and 4 at the default speed of 5 take 7 / 5 =
        // 1.4 seconds.
        var duration = length / speed;
        var elapsed = 0f;
        var previous = transform.position;
        while (elapsed < duration)
        {
            elapsed = Mathf.Min(elapsed + Time.deltaTime, duration);
            // The easing turns elapsed time into distance along the path, from 0 at the start to
            // the full length at duration; elapsed is clamped so the last frame lands on the end.
            var distance = PathEasing(elapsed, 0f, length, duration);
            Quaternion rotation;
            var current = PointAt(_path, distance, out rotation);
            transform.position = current;
            OnMove(transform, previous, current, rotation);
            previous = current;
            yield return null;
        }

        // Cleared before PathDone so that PathDone can store the wait routine in it.
        moveRoutine = null;
        PathDone();
    }

    static Vector3 PointAt(Transform[] _path, float _distance, out Quaternion _rotation)
    {
        for (int i = 1; i < _path.Length; i++)
        {
            var segment = Vector3.Distance(_path[i - 1].position, _path[i].position);
            // Subtracts each segment's length until the distance falls inside one: with segments 3
            // and 4, a distance of 5 passes the first, leaves 2, and lands halfway along the
            // second. The last segment takes any remainder, and Lerp stops at its end.
            if (_distance <= segment || i == _path.Length - 1)
            {
                _rotation = _path[i].rotation;
                return Vector3.Lerp(_path[i - 1].position, _path[i].position, segment > 0 ? _distance / segment : 1f);
            }
            _distance -= segment;
        }

        _rotation = _path[0].rotation;
        return _path[0].position;
    }

    protected virtual IEnumerator StartPathPrepareRoutine(Transform[] _path)
    {
        yield break;
    }

    protected virtual void PathBegin()
    {
        available = false;
    }

    /// <summary>
    /// At its stop the vehicle is available; sent away, it comes back by itself once ReturnTime
    /// has come.
    /// </summary>
    protected virtual void PathDone()
    {
        available = !IsGoingBack;
        if (available)
            OnReturn();
        else
            moveRoutine = StartCoroutine(WaitAndReturn());
    }

    IEnumerator WaitAndReturn()
    {
        while (Clocks.time < ReturnTime)
            yield return null;

        moveRoutine = null;
        // The same one-off callback is passed on, so it fires when the vehicle is back at its
        // stop.
        Summon(onReturnOnce);
    }

    public void OnReturn()
    {
        onReturn.Execute();
        var once = onReturnOnce;
        // Cleared before the call, so a callback that summons or sends the vehicle again keeps the
        // new callback it sets.
        onReturnOnce = null;
        if (once != null)
            once();
    }

    #endregion

    #region Motion

    protected virtual bool UseOrientPath()
    {
        return true;
    }

    /// <summary>
    /// Faces the node being headed for; a tilting vehicle also leans into its turns.
    /// </summary>
    protected virtual void OnMove(Transform _trans, Vector3 _positionPrevious, Vector3 _positionCurrent, Quaternion _nodeRotation)
    {
        if (!UseOrientPath())
            return;

        _trans.rotation = _nodeRotation;
        // Leans up to 15 degrees by this frame's sideways step: a step of 0.5 in x gives 5
        // degrees, and one of 2 is held at 15.
        if (tilt)
            _trans.rotation *= Quaternion.Euler(0, 0, Mathf.Clamp((_positionCurrent.x - _positionPrevious.x) * 10f, -15f, 15f));
    }

    public void ToggleWiggle(bool _enable)
    {
        wiggle = _enable;
    }

    public void ToggleTilt(bool _enable)
    {
        tilt = _enable;
    }

    /// <summary>
    /// A wiggling vehicle rocks gently while it waits.
    /// </summary>
    void Update()
    {
        // Rocks ±3 degrees about z with a period of π seconds, keeping the heading about y and
        // setting x to zero.
        if (wiggle && available)
            transform.localRotation = Quaternion.Euler(0, transform.localRotation.eulerAngles.y, Mathf.Sin(Time.time * 2f) * 3f);
    }

    #endregion
}
