using System.Collections.Generic;
using Mimenia.SDK.Items;

namespace Mimenia.SDK.Entities
{
    /// <summary>
    /// What building an entity costs: the price of the piece and the items that finish its
    /// construction.
    /// </summary>
    [System.Serializable]
    public class EntityBuildData
    {
        public ItemData itemType;
        public int price;
        public List<Item> FinalizePrice = new List<Item>();
    }
}
