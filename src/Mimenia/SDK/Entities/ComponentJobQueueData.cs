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

        public event Action<ComponentJobQueueData, EntityJob> OnProduceBegin;
        public event Action<ComponentJobQueueData, EntityJob> OnProduceFinish;
        public event Action<ComponentJobQueueData, Item> OnDropClaimed;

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
        /// Queues the recipe when a slot is free, its level is reached and its components can be
        /// paid; the components are removed at once.
        /// </summary>
        public bool AddJob(ItemCraftData _recipe)
        {
            var player = Entity.Player;
            if (jobs.Count >= GetQueueSlots() || player.level < _recipe.Level || !player.Items.RemoveItems(_recipe.Components, null, StatisticTag.JOB))
                return false;
            jobs.Add(new EntityJob { ID = _recipe.Item.id, Count = _recipe.Item.Count, Duration = _recipe.Time });
            if (jobs.Count == 1)
                Begin();
            return true;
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
            {
                var job = jobs[0];
                jobs.RemoveAt(0);
                drops.Add(new Item(job.ID, job.Count));
                if (OnProduceFinish != null)
                    OnProduceFinish(this, job);
                if (jobs.Count > 0)
                {
                    jobs[0].endingTime = job.endingTime + jobs[0].Duration;
                    if (OnProduceBegin != null)
                        OnProduceBegin(this, jobs[0]);
                }
            }
        }

        #endregion

        #region Drops

        public bool GotDrop()
        {
            return drops.Count > 0;
        }

        public List<Item> GetDrop()
        {
            return drops;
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
            return true;
        }

        public void ClaimDropAll()
        {
            while (ClaimDrop(false))
            {
            }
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
