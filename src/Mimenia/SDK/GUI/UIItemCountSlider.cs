/*
 * HUD text showing the current player's experience count and level, refreshed on every item change
 * of that player, whatever the item.
 */
using Mimenia.SDK.Plugins;
using UnityEngine;
using UnityEngine.UI;

namespace Mimenia.SDK.GUI
{
    /// <summary>
    /// The HUD's experience bar: the player's experience and level, following their changes.
    /// </summary>
    public class UIItemCountSlider : MonoBehaviour
    {
        [SerializeField] private Text countText;
        [SerializeField] private Text levelText;

        public void Init()
        {
            // Removing before adding keeps repeated Init calls from subscribing twice.
            Player.Current.Items.ItemsUpdatedEvent -= ItemsUpdated;
            Player.Current.Items.ItemsUpdatedEvent += ItemsUpdated;
            Refresh();
        }

        private void ItemsUpdated(int _id, int _count, StatisticTag _tag)
        {
            Refresh();
        }

        private void Refresh()
        {
            // Counts are already stored when ItemsUpdatedEvent fires, so these reads see the new
            // value.
            countText.text = Player.Current.Items.Experience.Count.ToString();
            levelText.text = Player.Current.level.ToString();
        }
    }
}
