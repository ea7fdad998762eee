/*
 * Stores a serializable graph of transitions between UnitPathPosition markers that units walk
 * along. Each transition joins a Start and an End, and its type sets direction: Normal goes both
 * ways, MoveAlong goes both ways but never straight back to the previous node, and OneWay goes
 * only from Start to End. GetNext picks a random neighbour that GetConnections finds, while the
 * other queries return a random, first, nearest or containing position. Convert turns transitions
 * that still hold BoxCollider ends and wait values into position components.
 */
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using UnityEngine;

[System.Serializable]
public class UnitPath
{
    private enum TransitionType
    {
        Normal,
        MoveAlong,
        OneWay
    }

    [System.Serializable]
    private class Transition
    {
        public TransitionType Type;
        public UnitPathPosition Start;
        public UnitPathPosition End;

        /// <summary>
        /// These fields stay serialized so Convert can still read them.
        /// </summary>
        [SerializeField, System.Obsolete]
        BoxCollider From;
        [System.Obsolete, SerializeField]
        BoxCollider To;
        [SerializeField, System.Obsolete]
        float WaitMin = 2;
        [System.Obsolete, SerializeField]
        float WaitMax = 4.5f;

        /// <summary>
        /// Each collider end is replaced by a position and then cleared, so a repeated call leaves
        /// that end alone. The wait values are zeroed afterwards.
        /// </summary>
        public void Convert()
        {
            if (From != null)
            {
                Start = GetPosition(From, this.WaitMin, this.WaitMax);
                From = null;
            }

            if (To != null)
            {
                this.End = GetPosition(To, this.WaitMin, this.WaitMax);
                To = null;
            }

            WaitMin = 0;
            WaitMax = 0;
        }

        /// <summary>
        /// Reuses a position component that is already on the object. Otherwise it moves the object
        /// and adds a position sized from the box's x and z and timed from the old wait range.
        /// </summary>
        private static UnitPathPosition GetPosition(BoxCollider _collider, float _waitMin, float _waitMax)
        {
            var go = _collider.gameObject;
            var pos = go.GetComponent<UnitPathPosition>();
            if (pos != null)
            {
                return pos;
            }
            go.transform.position = _collider.GetPoint();
            _collider.center = Vector3.zero;
            pos = go.AddComponent<UnitPathPosition>();
            pos.Size = new Vector2(_collider.size.x, _collider.size.z);
            pos.Wait = new FloatPair(_waitMin, _waitMax);
            return pos;
        }
    }
    
    [SerializeField]
    private List<Transition> WalkPath = new List<Transition>();

    public void Convert()
    {
        foreach (var transition in this.WalkPath)
        {
            transition.Convert();
        }
    }

    /// <summary>
    /// Example: with one MoveAlong transition from A to B, standing at B after coming from A yields
    /// nothing, because the only way back leads to the previous node. AddOnce prevents duplicates
    /// when several transitions join the same pair.
    /// </summary>
    private List<UnitPathPosition> GetConnections([NotNull] UnitPathPosition _currentNode, [CanBeNull] UnitPathPosition _previousNode)
    {
        var positions = new List<UnitPathPosition>();

        foreach (Transition transition in this.WalkPath)
        {
            switch (transition.Type)
            {
                case TransitionType.Normal:
                        if (transition.Start == _currentNode) positions.AddOnce(transition.End);
                        if (transition.End == _currentNode) positions.AddOnce(transition.Start);
                    break;

                case TransitionType.MoveAlong:
                    if (transition.Start == _currentNode && transition.End != _previousNode) positions.AddOnce(transition.End);
                    if (transition.End == _currentNode && transition.Start != _previousNode) positions.AddOnce(transition.Start);
                    break;

                default:
                    // from A to B
                    if (transition.Start == _currentNode) positions.AddOnce(transition.End);
                    break;
            }
        }

        return positions;
    }

    [CanBeNull]
    public UnitPathPosition GetNext([CanBeNull] UnitPathPosition _currentNode,  [CanBeNull] UnitPathPosition _previousNode)
    {
        // With no current node, walking starts at the first transition's Start. An empty path
        // returns _previousNode.
        if (_currentNode == null)
        {
            var first = WalkPath.First(null);
            return first != null ? first.Start : _previousNode;
        }

        return this.GetConnections(_currentNode, _previousNode).GetRandom(null);
    }

    [CanBeNull]
    public UnitPathPosition GetRandom()
    {
        var path = this.WalkPath.GetRandom(null);
        if (path == null) return null;
        // Each end has an even chance. A node shared by several transitions is picked more often.
        return Random.value < 0.5f ? path.Start : path.End;
    }

    [CanBeNull]
    public UnitPathPosition GetFirst()
    {
        return WalkPath.Count == 0 ? null : WalkPath[0].Start;
    }

    [CanBeNull]
    public UnitPathPosition GetNearest(Vector3 _position)
    {
        // A linear scan over both ends of each transition. On a tie, the earlier one is kept.
        var min = float.MaxValue;
        float dist;
        UnitPathPosition pos = null;
        foreach (Transition transition in this.WalkPath)
        {
            if (transition.Start != null)
            {
                dist = (transition.Start.Center - _position).magnitude;
                if (dist < min)
                {
                    min = dist;
                    pos = transition.Start;
                }
            }
            dist = (transition.End.Center - _position).magnitude;
            if (dist < min)
            {
                min = dist;
                pos = transition.End;
            }
        }
        return pos;
    }

    [CanBeNull]
    public UnitPathPosition GetOverlapping(Vector3 _position)
    {
        // Returns the first containing end in list order.
        foreach (Transition transition in this.WalkPath)
        {
            if (transition.Start != null && IsInside(transition.Start, _position)) return transition.Start;
            if (IsInside(transition.End, _position)) return transition.End;
        }

        return null;
    }

    bool IsInside(UnitPathPosition _box, Vector3 _position)
    {
        // Tested in the box's local space, where its rectangle is drawn and sampled.
        var local = _box.transform.InverseTransformPoint(_position);
        if (Mathf.Abs(local.x) > _box.Size.x * 0.5f) return false;
        // Size.y is the depth along local z.
        if (Mathf.Abs(local.z) > _box.Size.y * 0.5f) return false;
        return true;
    }

    public bool IsEmtpy()
    {
        return this.WalkPath.Count == 0;
    }

    public void DrawGizmos()
    {
        foreach (Transition transition in this.WalkPath)
        {
            switch (transition.Type)
            {
                case TransitionType.Normal: Gizmos.color = Color.blue; break;
                case TransitionType.MoveAlong: Gizmos.color = Color.yellow; break;
                case TransitionType.OneWay: Gizmos.color = Color.red; break;
            }
            if (transition.Start != null && transition.End != null)
                Gizmos.DrawLine(transition.Start.Center, transition.End.Center);
        }
        Gizmos.color = Color.white;
    }
}
