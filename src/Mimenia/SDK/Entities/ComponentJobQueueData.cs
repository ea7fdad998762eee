using System;
using System.Collections.Generic;
using Mimenia.SDK.Items;
using Mimenia.SDK.Plugins;
using Mimenia.SDK.Tools;

namespace Mimenia.SDK.Entities
{
    /// <summary>
    /// A production queue: a job's components are paid when it is queued, the head job runs, and
    /// finished jobs wait as drops until claimed into the player's items.
    /// </summary>
    public class ComponentJobQueueData : ComponentDataBase<ComponentJobQueue, ComponentJobQueueSettings>
    {
        private readonly List<EntityJob> jobs = new List<EntityJob>();
        private readonly List<Item> drops = new List<Item>();
        private int slotsBought;

        public event Action<ComponentJobQueueData, EntityJob> OnProduceEnqueue;
        public event Action<ComponentJobQueueData, EntityJob> OnProduceBegin;
        public event Action<ComponentJobQueueData, EntityJob> OnProduceFinish;
        public event Action<ComponentJobQueueData, Item> OnDropClaimed;
        public event Action<ComponentJobQueueData> OnDropsClaimed;
        public event Action<ComponentJobQueueData> OnSlotPurchase;

        #region Queue

        public int GetQueueSlots()
        {
            return Math.Min(Settings.queueSlotsBasic + slotsBought, Math.Max(Settings.queueSlotsMax, Settings.queueSlotsBasic));
        }

        public List<EntityJob> GetJobs()
        {
            return jobs;
        }

        public bool GotJob()
        {
            return jobs.Count > 0;
        }

        public EntityJob GetCurrentJob()
        {
            return jobs.Count > 0 ? jobs[0] : null;
        }

        /// <summary>
        /// Queues the recipe; the caller has paid its components and checked the queue's room.
        /// </summary>
        public void AddJob(ItemCraftData _recipe)
        {
            var job = new EntityJob { ID = _recipe.Item.id, Count = _recipe.Item.Count, Duration = _recipe.Time };
            jobs.Add(job);
            if (OnProduceEnqueue != null)
                OnProduceEnqueue(this, job);
            if (jobs.Count == 1)
                Begin();
        }

        /// <summary>
        /// Queues the recipe that makes the item.
        /// </summary>
        public void AddJob(ItemData _item)
        {
            AddJob(Settings.GetRecipe(_item));
        }

        private void Begin()
        {
            var job = jobs[0];
            job.endingTime = Clocks.time + job.Duration;
            if (OnProduceBegin != null)
                OnProduceBegin(this, job);
        }

        /// <summary>
        /// Finishes every job whose time has come, each next one starting when the previous ended.
        /// </summary>
        public override void UpdateSecond(float _delta)
        {
            while (jobs.Count > 0 && jobs[0].endingTime <= Clocks.time)
                Finish(jobs[0].endingTime);
        }

        /// <summary>
        /// Finishes the running job now.
        /// </summary>
        public void DoCurrentJob()
        {
            if (jobs.Count > 0)
                Finish(Clocks.time);
        }

        private void Finish(long _time)
        {
            var job = jobs[0];
            jobs.RemoveAt(0);
            drops.Add(new Item(job.ID, job.Count));
            if (OnProduceFinish != null)
                OnProduceFinish(this, job);
            if (jobs.Count > 0)
            {
                jobs[0].endingTime = _time + jobs[0].Duration;
                if (OnProduceBegin != null)
                    OnProduceBegin(this, jobs[0]);
            }
        }

        /// <summary>
        /// The gem price of the queue's _slot-th slot (counted from 1 with the basic ones); 0 when it
        /// can't be bought.
        /// </summary>
        public int SlotPrice(int _slot)
        {
            int opened = _slot - Settings.queueSlotsBasic;
            if (opened < 1 || _slot > Settings.queueSlotsMax)
                return 0;
            return Settings.SlotPrice.EvaluateToInt(new Expression.Arg("i", opened));
        }

        /// <summary>
        /// Buys the next slot with gems; false when none is for sale or the gems are short.
        /// </summary>
        public bool SlotPurchase()
        {
            int price = SlotPrice(GetQueueSlots() + 1);
            if (price <= 0 || !Entity.Player.Items.RemoveItem(Entity.Player.Items.Gems.id, price, Entity.ViewGameObject, StatisticTag.SLOTBUY))
                return false;
            slotsBought++;
            if (OnSlotPurchase != null)
                OnSlotPurchase(this);
            return true;
        }

        #endregion

        #region Drops

        public bool GotDrop()
        {
            return drops.Count > 0;
        }

        public Item[] GetDrop()
        {
            return drops.ToArray();
        }

        /// <summary>
        /// Moves the oldest drop into the player's items; false when there is none or the storage
        /// cannot take it (unless forced).
        /// </summary>
        public bool ClaimDrop(bool _forced)
        {
            if (drops.Count == 0)
                return false;
            var drop = drops[0];
            if (!Entity.Player.Items.AddItem(drop, Entity.ViewGameObject, StatisticTag.JOB,
                _forced ? ProcessMethod.Force : ProcessMethod.CheckLimits, DisplayType.Drop))
                return false;
            drops.RemoveAt(0);
            if (OnDropClaimed != null)
                OnDropClaimed(this, drop);
            if (drops.Count == 0 && OnDropsClaimed != null)
                OnDropsClaimed(this);
            return true;
        }

        /// <summary>
        /// Claims every drop, or none when the storage can't take them all.
        /// </summary>
        public bool ClaimDropAll()
        {
            if (!Entity.Player.Items.CanAddItems(drops))
                return false;
            while (ClaimDrop(false))
            {
            }
            return true;
        }

        #endregion

        #region Save

        public override JsonObject Serialize()
        {
            var savedJobs = new JsonArray();
            foreach (var job in jobs)
                savedJobs.Add(job.Serialize());
            var savedDrops = new JsonArray();
            foreach (var drop in drops)
                savedDrops.Add(drop.Serialize());
            return new JsonObject { { "j", savedJobs }, { "d", savedDrops }, { "s", slotsBought } };
        }

        public override void Deserialize(JsonObject _data)
        {
            jobs.Clear();
            foreach (var job in _data.Get<JsonArray>("j"))
                jobs.Add(EntityJob.Deserialize((JsonObject) job));
            drops.Clear();
            foreach (var drop in _data.Get<JsonArray>("d"))
                drops.Add(new Item((JsonObject) drop));
            slotsBought = _data.Get("s", 0);
        }

        #endregion
    }
}
