using System;
using System.Collections.Generic;
using Mimenia.SDK.Items;
using Mimenia.SDK.Plugins;

namespace Mimenia.SDK.Quests
{
    public static class _QuestHelper
    {
        public static List<Item> ToItems(List<QuestTask> _tasks)
        {
            return _tasks.ConvertAll(t => t.Item);
        }

        public static List<Item> ToItems(List<QuestReward> _rewards)
        {
            return _rewards.ConvertAll(r => r.Item);
        }

        /// <summary>
        /// Pays the quest's items (a shortage goes through Payment's windows), then gives its
        /// rewards and calls _onExchanged; a declined payment changes nothing.
        /// </summary>
        public static void TryExchangeItems(QuestInfo _quest, Action _onExchanged, Player _player)
        {
            Payment.Pay(ToItems(_quest.tasks), StatisticTag.QUEST_COMPLETE, () =>
            {
                _player.Items.AddItems(ToItems(_quest.rewards), null, StatisticTag.QUEST_REWARD, ProcessMethod.NoCheck, DisplayType.Drop);
                _onExchanged.Execute();
            }, null, null);
        }
    }
}
