using System.Collections.Generic;
using Mimenia.SDK.Items;
using Mimenia.SDK.Plugins;

namespace Mimenia.SDK.Entities
{
    /// <summary>
    /// A plant that fruits once and withers when its fruit is picked; its required item brings it
    /// back to grow again.
    /// </summary>
    public class EntityPlant : EntityProducer
    {
        public bool IsDead { get; private set; }

        /// <summary>
        /// The first component of the plant's first recipe.
        /// </summary>
        public ItemData ItemRequired
        {
            get { return jobs.Settings.RecipeList[0].Components[0].Data; }
        }

        protected override void Init()
        {
            base.Init();
            jobs.OnDropsClaimed += _data => { IsDead = true; };
            // A tap on the plant itself picks its fruit.
            GetData<ComponentMapObjectData>().OnSelectFirst += _isCurrent => _isCurrent && jobs.ClaimDrop(false);
        }

        public override void Start()
        {
            base.Start();
            if (!IsDead && !jobs.GotJob() && !jobs.GotDrop()) StartJob();
        }

        /// <summary>
        /// Revives a dead plant for one required item; _isPaid skips taking the item. False when
        /// the plant is alive or the item is short.
        /// </summary>
        public bool Collect(bool _isPaid)
        {
            if (!IsDead) return false;
            if (!_isPaid && !Player.Items.RemoveItems(new List<Item> { new Item(ItemRequired, 1) }, ViewGameObject, StatisticTag.WATER)) return false;

            IsDead = false;
            StartJob();
            return true;
        }
    }
}
