namespace Mimenia.SDK.Entities
{
    /// <summary>
    /// A field that grows the crops it is sown with.
    /// </summary>
    public class EntityFarm : EntityProducer
    {
        /// <summary>
        /// True when the player holds none of the crop and no field grows it or holds it ripe, so
        /// the crop can no longer be sown from stock.
        /// </summary>
        public static bool IsAllSpent(int _itemId)
        {
            if (Player.Current.Items.ItemCount(_itemId) > 0) return false;
            foreach (var farm in Player.Current.Entities.GetEntities<EntityFarm>())
            {
                if (farm.jobs.GetJobs().Exists(t => t.ID == _itemId)) return false;
                foreach (var drop in farm.jobs.GetDrop())
                {
                    if (drop.id == _itemId) return false;
                }
            }
            return true;
        }
    }
}
