using System;
using Mimenia.SDK.Items;

namespace Mimenia.SDK.Quests
{
    /// <summary>
    /// One position that a quest asks for.
    /// </summary>
    [Serializable]
    public class QuestTask
    {
        public int itemID { get; set; }

        public int itemCount { get; set; }

        public Item Item
        {
            get { return new Item(itemID, itemCount); }
        }
    }
}
