/*
 * Checks the lookups of EntityDatabase and TaskDatabase and the news of each level against the
 * data Town.Start loads, comparing results by entry names.
 */
using System.Collections.Generic;
using Mimenia.SDK.Entities;
using Mimenia.SDK.Quests;
using Xunit;

public class DatabaseTests
{
    /// <summary>
    /// Maps entries to their names and keeps null as null, so the asserts can tell a null result
    /// from an empty one.
    /// </summary>
    static string[] Names<T>(List<T> _entries) where T : DatabaseEntry
    {
        return _entries == null ? null : _entries.ConvertAll(e => e.name).ToArray();
    }

    [Fact]
    public void EntityLookups()
    {
        Town.Start();
        var db = EntityDatabase.instance;

        Assert.Equal("field", db.GetProducer(4).name);
        // The bakery's flour recipe has no time, so only the mill produces flour.
        Assert.Equal(new[] { "mill" }, Names(db.GetProducers(5)));
        // The lookups differ when nothing is found. No producer of item 7 gives null, while the
        // tree (id 7, as the last assert shows) gives an empty list of products. An unknown id
        // such as 99 gives null.
        Assert.Null(db.GetProducers(7));
        Assert.Equal(new[] { "bread" }, Names(db.GetProduced(3)));
        Assert.Empty(db.GetProduced(7));
        Assert.Null(db.GetProduced(99));
        Assert.Equal(new[] { "mill", "bakery" }, Names(db.GetUsers(5)));
        // Asking for several categories gives one list, in the order field, mill.
        Assert.Equal(new[] { "field", "mill" }, Names(db.GetByCategory(EntityCategory.Farm, EntityCategory.Factory)));
        Assert.Equal(new[] { "fountain" }, Names(db.GetByBehaviour<EntityStaticUnblocked>()));
        Assert.Equal(7, db["tree"].id);
    }

    [Fact]
    public void NewsOfALevel()
    {
        Town.Start();

        var two = EntityDatabase.GetNews(2);
        Assert.Equal(new[] { "bakery" }, Names(two.NewEntities));
        Assert.Equal(new[] { "bread" }, Names(two.NewReceipes));
        Assert.Empty(two.IncreasedCapacity);

        // Level 3 adds only a recipe, and level 4 only raises the bakery's capacity by one.
        var three = EntityDatabase.GetNews(3);
        Assert.Empty(three.NewEntities);
        Assert.Equal(new[] { "flour" }, Names(three.NewReceipes));

        var four = EntityDatabase.GetNews(4);
        Assert.Equal("bakery", four.IncreasedCapacity[0].Entity.name);
        Assert.Equal(1, four.IncreasedCapacity[0].Count);
    }

    [Fact]
    public void TaskLookups()
    {
        Town.Start();
        var db = TaskDatabase.instance;

        Assert.Equal(new[] { "town_order", "boat_order" }, Names(db.GetByCategory(QuestType.Order, QuestType.Boat)));
        // With no category at all the result is an empty list, not null.
        Assert.Empty(db.GetByCategory());
        Assert.Equal(new[] { "town_order", "trader_stock" }, Names(db.GetProducers(ItemDatabase.instance[4])));
        // GetCategory maps a category number to its name; 1 is Boat.
        Assert.Equal("Boat", db.GetCategory(1));
    }
}
