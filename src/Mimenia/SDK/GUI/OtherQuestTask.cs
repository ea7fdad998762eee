using Mimenia.SDK.Items;

namespace Mimenia.SDK.GUI
{
    /// <summary>
    /// One item to load for a quest other than the player's own, as a LoadItemPrefab row shows it.
    /// </summary>
    public class OtherQuestTask
    {
        public Item Item;
        public bool Loaded;
    }
}
