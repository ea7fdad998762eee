/*
 * Tests that build the start town with Town.Start and look its entities up by name. They check
 * that each entity gets the right kind of entity, view, position and data components. They check
 * that taps on locked, blocked or plain clickable objects show a message, and that a crafter's
 * queue runs paid jobs in order and hands one drop over per tap. They also check that a
 * collectable loses a life per collect until it goes, and that a save loads back to the same JSON.
 * Each test calls Town.Start first, because Get reads whichever player is current.
 */
using Mimenia.SDK;
using Mimenia.SDK.Entities;
using Mimenia.SDK.Items;
using Mimenia.SDK.Plugins;
using UnityEngine;
using Xunit;

public class TownTests
{
    /// <summary>
    /// Item ids as the start town's data numbers them; counts, recipes and tool checks below depend
    /// on them.
    /// </summary>
    const int Wheat = 4, Flour = 5, Shovel = 7;

    /// <summary>
    /// Reads Player.Current, so it finds entities only after Town.Start has run; once the chest is
    /// gone it returns null for its name.
    /// </summary>
    static EntityBase Get(string _name)
    {
        return Player.Current.Entities.GetEntity(_name);
    }

    [Fact]
    public void EntitiesAreMadeFromTheirDataWithTheirViews()
    {
        var player = Town.Start();

        var mill = Get("mill");
        Assert.IsType<EntityCrafter>(mill);
        Assert.NotNull(mill.ViewGameObject.GetComponent<HouseView>());
        // The view component points back to the very same entity object, so entity and view refer
        // to each other both ways.
        Assert.Same(mill, mill.ViewGameObject.GetComponent<EntityView>().Entity);
        Assert.Equal(new Vector3(6, 0, 2), mill.ViewGameObject.transform.position);
        Assert.NotNull(mill.GetData<ComponentJobQueueData>());
        // A job queue exists only where the entity's data asks for one: the mill has it, the tree
        // does not.
        Assert.Null(Get("tree").GetData<ComponentJobQueueData>());
        Assert.NotNull(Get("old_chest").ViewGameObject.GetComponent<EntityGarbageView>());
        Assert.NotNull(Get("old_chest").GetData<ComponentAnimatorData>());
    }

    [Fact]
    public void LockedAndBlockedEntitiesAnswerATapWithAMessage()
    {
        Town.Start();

        Assert.True(Map.Tap(Get("town_hall").ViewGameObject));
        Assert.Equal("Coming soon!", SoaringText.instance.Message);

        // The fountain's data makes it unclickable; being unblocked makes it clickable, and its
        // area opens at level 5.
        Assert.True(Map.Tap(Get("fountain").ViewGameObject));
        Assert.Equal("Reach level 5 first", SoaringText.instance.Message);

        // A GameObject with neither an entity nor a ClickableObject is not handled, so the tap
        // reports false.
        Assert.False(Map.Tap(new GameObject("ground")));
        var sign = new GameObject("sign");
        sign.AddComponent<ClickableObject>();
        // Clearing the message first means the assert below can only pass if the sign's own tap
        // set the text.
        SoaringText.instance.Init("");
        Assert.True(Map.Tap(sign));
        Assert.Equal("Coming soon!", SoaringText.instance.Message);
    }

    [Fact]
    public void CrafterProducesInOrderAndATapClaimsTheDrop()
    {
        var player = Town.Start();
        var mill = Get("mill");
        var jobs = mill.GetData<ComponentJobQueueData>();
        var recipe = mill.EntityData.GetSettings<ComponentJobQueueSettings>().GetRecipe(Flour);
        var states = new System.Collections.Generic.List<string>();
        // Records the animator state at every begin and finish event, so the end of the test can
        // check both the order of events and the state at each.
        jobs.OnProduceBegin += (_d, _j) => states.Add(mill.GetData<ComponentAnimatorData>().State);
        jobs.OnProduceFinish += (_d, _j) => states.Add(mill.GetData<ComponentAnimatorData>().State);

        // With nothing queued and no drop yet, a tap gives no flour.
        Map.Tap(mill.ViewGameObject);
        Assert.Equal(0, player.Items.ItemCount(Flour));
        // Who queues a job pays its components (the queue only runs it).
        for (int i = 0; i < 2; i++)
        {
            Assert.True(player.Items.RemoveItems(recipe.Components, null, Mimenia.SDK.Plugins.StatisticTag.JOB));
            jobs.AddJob(recipe);
        }
        // Two paid recipes leave two wheat, which ties the recipe's wheat cost to the start's
        // stock.
        Assert.Equal(2, player.Items.ItemCount(Wheat));

        // After 31 seconds only the first job is done: one job still queued and one drop waiting.
        Engine.Advance(31f);
        Assert.Equal((1, 1), (jobs.GetJobs().Count, jobs.GetDrop().Length));
        Engine.Advance(30f);
        Assert.False(jobs.GotJob());
        // The state stays "start" when the first job finishes because a second is queued, and
        // turns "end" only after the last one.
        Assert.Equal(new[] { "start", "start", "start", "end" }, states);

        Map.Tap(mill.ViewGameObject);
        // One tap claims one drop: one flour arrives and the second drop stays waiting.
        Assert.Equal((1, 1), (player.Items.ItemCount(Flour), jobs.GetDrop().Length));
    }

    [Fact]
    public void CollectableLosesLivesAndGoesAtZero()
    {
        var player = Town.Start();
        var chest = (EntityCollectable) Get("old_chest");
        var view = chest.ViewGameObject;

        // A forced collect takes no item: a life each, and at zero the chest goes with its view.
        for (int i = 0; i < 3; i++)
            Assert.True(chest.Collect(true));
        Assert.Equal((0, 0), (chest.Lives, player.Items.ItemCount(Shovel)));
        // The entity leaves the town at once, but its view lingers until the engine advances;
        // Unity's overloaded == reports a destroyed object as null, which is why the view is
        // compared with == rather than Assert.Null.
        Assert.True(chest.IsTemporary);
        Assert.Null(Get("old_chest"));
        Engine.Advance(1f);
        Assert.True(view == null);
    }

    [Fact]
    public void ASaveLoadsBackToTheSameTown()
    {
        var player = Town.Start();
        var mill = Get("mill");
        mill.GetData<ComponentJobQueueData>().AddJob(mill.EntityData.GetSettings<ComponentJobQueueSettings>().GetRecipe(Flour));
        mill.ViewObjectPosition = new Vector3(7, 0, 3);
        player.Items.AddItem(Shovel, 1, null, StatisticTag.GAME);
        ((EntityCollectable) Get("old_chest")).Collect();
        // The save holds a queued job, a moved view, a new shovel and one collect taken from the
        // chest.
        string saved = player.Serialize().ToJson();

        player = Town.Start();
        player.Deserialize(JsonObject.FromJson(saved));

        // Saving the loaded town again must give the same JSON text, so nothing is lost or changed
        // on the way through.
        Assert.Equal(saved, player.Serialize().ToJson());
        // The chest starts with three lives, and the single collect before saving leaves two.
        Assert.Equal(2, ((EntityCollectable) Get("old_chest")).Lives);
        Assert.Equal(new Vector3(7, 0, 3), Get("mill").ViewGameObject.transform.position);
        Assert.True(Get("mill").GetData<ComponentJobQueueData>().GotJob());
    }
}
