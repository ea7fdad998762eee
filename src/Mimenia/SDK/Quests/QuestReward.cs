/*
 * An item id and count given as a quest reward; Item wraps both in a new Item each time it is
 * read.
 */
using System;
using Mimenia.SDK.Items;

namespace Mimenia.SDK.Quests
{
    [Serializable]
    public class QuestReward
    {
        public int itemID;
        public int itemCount;

        public QuestRewardVisibility visibility { get; set; }

        public Item Item
        {
            get { return new Item(itemID, itemCount); }
        }
    }
}
