/*
 * Builds fence segments by hand and checks where they sit on MapSimple, how a tap swaps a segment
 * between its fence and door sprites, that each fence keeps one door, and that a destroyed segment
 * leaves the map.
 */
using Mimenia.SDK;
using Mimenia.SDK.Fences;
using Pathfinding;
using UnityEngine;
using Xunit;

/// <summary>
/// Fence segments on MapSimple and the fence builder's door.
/// </summary>
public class FenceTests
{
    /// <summary>
    /// A fence segment of _fence at _position, put on the map.
    /// </summary>
    static FenceView Fence(HouseFence _fence, Vector3 _position)
    {
        // Each segment is a GameObject with a FenceView and a child SpriteRenderer that starts
        // with the fence sprite. The view holds both sprites, its FenceTile records the node
        // position, and the tile joins the fence's list before view.Set() runs.
        var go = new GameObject("Fence");
        var view = go.AddComponent<FenceView>();
        var sprite = new GameObject("Sprite").AddComponent<SpriteRenderer>();
        sprite.transform.SetParent(go.transform, false);
        sprite.sprite = new Sprite { name = "fence" };
        view.Set("Door", new Sprite { name = "door" });
        view.Set("Fence", sprite.sprite);
        view.Tile = new FenceTile { Fence = _fence, Node = new GridNode { position = _position }, go = go, View = view };
        _fence.FenceTiles.Add(view.Tile);
        view.Set();
        return view;
    }

    static string Sprite(FenceView _view)
    {
        return _view.GetComponentInChildren<SpriteRenderer>().sprite.name;
    }

    [Fact]
    public void ASegmentIsPutAtItsNodeSwapsOnATapAndLeavesWhenDestroyed()
    {
        Town.Start();
        var fence = new HouseFence { HouseId = 7 };
        var view = Fence(fence, new Vector3(7, 0, 15));

        Assert.Equal(new Vector3(7, 0, 15), view.transform.position);
        // A point 0.2 off on two axes still finds the segment, while one 0.4 off on x finds
        // nothing.
        Assert.Same(view, MapSimple.Instance.ObjectAt(new Vector3(7.2f, 0, 14.8f)));
        Assert.Null(MapSimple.Instance.ObjectAt(new Vector3(7.4f, 0, 15)));

        // A tap on the child sprite reaches the segment and returns true, and tapping again swaps
        // the door back to fence.
        Assert.True(Map.Tap(view.GetComponentInChildren<SpriteRenderer>().gameObject));
        Assert.Equal("door", Sprite(view));
        Map.Tap(view.gameObject);
        Assert.Equal("fence", Sprite(view));

        Object.Destroy(view.gameObject);
        // The map is checked only after an engine step that follows Destroy.
        Engine.Step();
        Assert.Null(MapSimple.Instance.ObjectAt(new Vector3(7, 0, 15)));
    }

    [Fact]
    public void AFenceHasOneDoorAndASegmentWithoutADoorSpriteStaysFence()
    {
        Town.Start();
        var fence = new HouseFence { HouseId = 7 };
        var first = Fence(fence, new Vector3(7, 0, 15));
        var second = Fence(fence, new Vector3(8, 0, 15));
        var other = Fence(new HouseFence { HouseId = 6 }, new Vector3(14, 0, 5));

        Map.Tap(first.gameObject);
        Map.Tap(other.gameObject);
        Map.Tap(second.gameObject);
        // Tapping the second segment moves fence 7's door off the first, while fence 6 keeps its
        // own door.
        Assert.Equal(("fence", "door", "door"), (Sprite(first), Sprite(second), Sprite(other)));

        // Set returns the view, so the door sprite can be cleared in the same expression.
        var plain = Fence(fence, new Vector3(9, 0, 15)).Set("Door", null);
        Map.Tap(plain.gameObject);
        // Tapping a segment with no door sprite takes the door off the second segment but shows
        // none itself, and SetDoor on it returns false.
        Assert.Equal(("fence", "fence"), (Sprite(second), Sprite(plain)));
        Assert.False(plain.SetDoor());
    }
}
