using Mimenia.SDK.Items;
using Mimenia.SDK.Plugins;

namespace Mimenia.SDK.Entities
{
    /// <summary>
    /// A pile of rubbish: a tap, when it may be collected, pays its first recipe's components, gives
    /// the recipe's item and takes the pile away.
    /// </summary>
    public class EntityGarbage : EntityProducer
    {
        protected override void Init()
        {
            base.Init();
            map.OnSelectFirst += _isCurrent =>
            {
                if (!_isCurrent || !CanCollect()) return false;
                Collect();
                return true;
            };
        }

        /// <summary>
        /// The player has reached the level of the pile's recipe.
        /// </summary>
        public virtual bool CanCollect()
        {
            var recipe = jobs.Settings.RecipeList.First(null);
            return recipe != null && Player.level >= recipe.Level;
        }

        void Collect()
        {
            var recipe = jobs.Settings.RecipeList[0];
            Payment.Pay(recipe.Components, StatisticTag.DESTROY, () =>
            {
                Player.Items.AddItem(recipe.Item, ViewGameObject, StatisticTag.DESTROY, ProcessMethod.NoCheck);
                Destroy();
            }, null, ViewGameObject);
        }
    }
}
