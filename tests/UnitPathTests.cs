/*
 * Tests of how UnitPath picks the next, a random, the nearest and an overlapping position. Each
 * path is built by reflection into the path's private WalkPath list of Transition objects. xUnit
 * makes a new instance per test, so Engine.Reset runs before and after every test. Point places a
 * position on the x axis.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class UnitPathTests : IDisposable
{
    public UnitPathTests()
    {
        Engine.Reset();
    }

    public void Dispose()
    {
        Engine.Reset();
    }

    static UnitPathPosition Point(float _x)
    {
        var position = new GameObject("point").AddComponent<UnitPathPosition>();
        position.transform.position = new Vector3(_x, 0, 0);
        return position;
    }

    /// <summary>
    /// Takes triples of type name, start and end. A length that is not a multiple of three runs
    /// past the array, and Enum.Parse throws on an unknown name.
    /// </summary>
    static UnitPath Path(params object[] _transitions)
    {
        var path = new UnitPath();
        var list = (IList) path.Get("WalkPath");
        var type = typeof(UnitPath).GetNestedType("Transition", System.Reflection.BindingFlags.NonPublic);
        var kind = typeof(UnitPath).GetNestedType("TransitionType", System.Reflection.BindingFlags.NonPublic);
        for (int i = 0; i < _transitions.Length; i += 3)
        {
            list.Add(Activator.CreateInstance(type)
                .Set("Type", Enum.Parse(kind, (string) _transitions[i]))
                .Set("Start", _transitions[i + 1])
                .Set("End", _transitions[i + 2]));
        }
        return path;
    }

    [Fact]
    public void WalksTheTransitionsTheirWay()
    {
        UnitPathPosition a = Point(0), b = Point(5), c = Point(10);
        // a and b are joined both ways by a Normal transition; b leads to c by a OneWay one, which
        // only goes forward.
        var path = Path("Normal", a, b, "OneWay", b, c);

        Assert.Same(a, path.GetFirst());
        Assert.Same(a, path.GetNext(null, c));
        Assert.Same(b, path.GetNext(a, null));
        // Going from c back to b against the one-way is refused with null.
        Assert.Null(path.GetNext(c, b));
        var next = new HashSet<UnitPathPosition>();
        var any = new HashSet<UnitPathPosition>();
        for (int i = 0; i < 100; i++)
        {
            // A hundred draws from b, coming from a, reach both a and c, so a Normal transition
            // allows turning straight back.
            next.Add(path.GetNext(b, a));
            any.Add(path.GetRandom());
        }
        Assert.True(next.SetEquals(new[] { a, c }));
        Assert.True(any.SetEquals(new[] { a, b, c }));
        // Trace: the distance to c is about 3.16 and to b about 5.66, so c is nearest.
        Assert.Same(c, path.GetNearest(new Vector3(9, 0, 3)));
        // The point lies within b's area; x = 7 lies within no position's area.
        Assert.Same(b, path.GetOverlapping(new Vector3(5.4f, 0, -0.4f)));
        Assert.Null(path.GetOverlapping(new Vector3(7, 0, 0)));
    }

    [Fact]
    public void MoveAlongNeverTurnsStraightBack()
    {
        UnitPathPosition a = Point(0), b = Point(5), c = Point(10);

        // Along MoveAlong transitions, a unit at b coming from a goes on to c; with nowhere else
        // to go it gets null rather than turning back.
        Assert.Same(c, Path("MoveAlong", a, b, "MoveAlong", b, c).GetNext(b, a));
        Assert.Null(Path("MoveAlong", a, b).GetNext(b, a));
        Assert.Null(Path().GetRandom());
        // An empty path has no random position, and with no current position GetNext returns the
        // target itself.
        Assert.Same(a, Path().GetNext(null, a));
    }

    [Fact]
    public void RandomPointStaysInsideTheArea()
    {
        var position = Point(3);
        // A 2 by 1 area centred at x = 3 spans x from 2 to 4 and z from -0.5 to 0.5; local points
        // span x from -1 to 1.
        position.Size = new Vector2(2, 1);

        for (int i = 0; i < 20; i++)
        {
            var world = position.GetRandomPoint();
            Assert.InRange(world.x, 2f, 4f);
            Assert.InRange(world.z, -0.5f, 0.5f);
            var local = position.GetRandomPoint(true);
            Assert.InRange(local.x, -1f, 1f);
        }
    }
}
