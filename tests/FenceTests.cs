using Mimenia.SDK;
using Mimenia.SDK.Fences;
using UnityEngine;
using Xunit;

/// <summary>
/// Fence segments on MapSimple and the fence builder's door.
/// </summary>
public class FenceTests
{
    static string Sprite(FenceView _view)
    {
        return _view.GetComponentInChildren<SpriteRenderer>().sprite.name;
    }

    [Fact]
    public void ASegmentIsPutAtItsNodeSwapsOnATapAndLeavesWhenDestroyed()
    {
        Town.Start();
        var fence = new HouseFence { HouseId = 7 };
        var view = SceneExtend.Fence(fence, new Vector3(7, 0, 15));

        Assert.Equal(new Vector3(7, 0, 15), view.transform.position);
        Assert.Same(view, MapSimple.Instance.ObjectAt(new Vector3(7.2f, 0, 14.8f)));
        Assert.Null(MapSimple.Instance.ObjectAt(new Vector3(7.4f, 0, 15)));

        Assert.True(Map.Tap(view.GetComponentInChildren<SpriteRenderer>().gameObject));
        Assert.Equal("door", Sprite(view));
        Map.Tap(view.gameObject);
        Assert.Equal("fence", Sprite(view));

        Object.Destroy(view.gameObject);
        Engine.Step();
        Assert.Null(MapSimple.Instance.ObjectAt(new Vector3(7, 0, 15)));
    }

    [Fact]
    public void AFenceHasOneDoorAndASegmentWithoutADoorSpriteStaysFence()
    {
        Town.Start();
        var fence = new HouseFence { HouseId = 7 };
        var first = SceneExtend.Fence(fence, new Vector3(7, 0, 15));
        var second = SceneExtend.Fence(fence, new Vector3(8, 0, 15));
        var other = SceneExtend.Fence(new HouseFence { HouseId = 6 }, new Vector3(14, 0, 5));

        Map.Tap(first.gameObject);
        Map.Tap(other.gameObject);
        Map.Tap(second.gameObject);
        Assert.Equal(("fence", "door", "door"), (Sprite(first), Sprite(second), Sprite(other)));

        var plain = SceneExtend.Fence(fence, new Vector3(9, 0, 15)).Set("Door", null);
        Map.Tap(plain.gameObject);
        Assert.Equal(("fence", "fence"), (Sprite(second), Sprite(plain)));
        Assert.False(plain.SetDoor());
    }
}
