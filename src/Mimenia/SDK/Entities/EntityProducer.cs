using UnityEngine;

namespace Mimenia.SDK.Entities
{
    /// <summary>
    /// A business that makes items through its job queue.
    /// </summary>
    [RequireComponent(typeof(ComponentJobQueue))]
    public class EntityProducer : EntityBusiness
    {
        protected ComponentJobQueueData jobs;

        protected override void Init()
        {
            base.Init();
            jobs = GetData<ComponentJobQueueData>();
        }

        /// <summary>
        /// Starts the first recipe.
        /// </summary>
        public virtual bool StartJob()
        {
            return StartJob(jobs.Settings.RecipeList.Count > 0 ? jobs.Settings.RecipeList[0] : null);
        }

        /// <summary>
        /// Queues one job of the recipe; a null recipe starts nothing.
        /// </summary>
        public bool StartJob(ItemCraftData _recipe)
        {
            if (_recipe == null || jobs == null) return false;
            jobs.AddJob(_recipe);
            return true;
        }
    }
}
