using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Mimenia.SDK.Quests
{
    /// <summary>
    /// A kind of order: the goods it may ask for and the goods it may give. Generate makes a quest
    /// with the formulas of TaskDatabase's settings for its category.
    /// </summary>
    [Serializable]
    public class TaskData : DatabaseEntry
    {
        [Serializable]
        public class RequestListInfo
        {
            public List<ItemData> Items = new List<ItemData>();

            public List<ItemData> GetItems()
            {
                return Items;
            }
        }

        public RequestListInfo RequestList = new RequestListInfo();

        public List<ItemData> RewardList = new List<ItemData>();

        public new QuestType Category
        {
            get { return (QuestType) category; }
            set { category = (byte) value; }
        }

        /// <summary>
        /// For the current player: up to TaskPositionsMax goods open at the player's level share
        /// TaskSize places and a worth of TaskPrice, TaskItemCount giving each count (at least one);
        /// each currency reward adds its PriceFormula over the positions. With ItemDropProbability,
        /// up to RewardPositionsMax goods of RewardList share RewardSize places likewise.
        /// </summary>
        public QuestInfo Generate()
        {
            var settings = TaskDatabase.instance.Settings.Find(t => t.Category == Category) ?? new TaskDatabase.CategorySettings();
            int level = Player.Current.level;
            var L = new Expression.Arg("L", level);
            var R = new Expression.Arg("R", Random.value);
            var quest = new QuestInfo { taskId = id, type = Category };

            var asked = Pick(RequestList.GetItems(), settings.TaskPositionsMax.EvaluateToInt(L, R), settings.TaskWeightFormula, level);
            var SF = new Expression.Arg("SF", settings.TaskSize.Evaluate(L, R));
            var PF = new Expression.Arg("PF", settings.TaskPrice.Evaluate(L, R));
            var currencies = new double[settings.CurrencyRewards.Count];
            double total = 0;
            foreach (var item in asked)
            {
                var args = PositionArgs(item, SF.Value / asked.Count, settings.TaskPositionPrice, L, R);
                int count = Math.Max(1, settings.TaskItemCount.EvaluateToInt(Join(args, SF, PF)));
                quest.tasks.Add(new QuestTask { itemID = item.id, itemCount = count });
                total += args[1].Value * count;
                for (int i = 0; i < currencies.Length; i++)
                    currencies[i] += settings.CurrencyRewards[i].PriceFormula.Evaluate(Join(args, new Expression.Arg("C", count)));
            }
            for (int i = 0; i < currencies.Length; i++)
            {
                var reward = settings.CurrencyRewards[i];
                int amount = (int) Math.Round(currencies[i], MidpointRounding.AwayFromZero);
                if (amount > 0)
                    quest.rewards.Add(new QuestReward { itemID = reward.Type.id, itemCount = amount, visibility = reward.Visibility });
            }

            if (Random.value >= settings.ItemDropProbability.Evaluate(new Expression.Arg("P", total), PF, L, R))
                return quest;
            var given = Pick(RewardList, settings.RewardPositionsMax.EvaluateToInt(L, R), settings.RewardWeightFormula, level);
            var RSF = new Expression.Arg("SF", settings.RewardSize.Evaluate(L, R));
            foreach (var item in given)
            {
                var args = PositionArgs(item, RSF.Value / given.Count, settings.RewardPositionPrice, L, R);
                int count = Math.Max(1, settings.RewardItemCount.EvaluateToInt(Join(args, RSF, PF)));
                quest.rewards.Add(new QuestReward { itemID = item.id, itemCount = count, visibility = QuestRewardVisibility.Normal });
            }
            return quest;
        }

        /// <summary>
        /// S, P (the position price formula, or the item's BasicPrice when it is empty), E, l, L
        /// and R for one position.
        /// </summary>
        private static Expression.Arg[] PositionArgs(ItemData _item, double _space, Expression _price, Expression.Arg L, Expression.Arg R)
        {
            var S = new Expression.Arg("S", _space);
            var E = new Expression.Arg("E", _item.Experience);
            var l = new Expression.Arg("l", _item.Level);
            double price = _price.IsEmpty ? _item.BasicPrice : _price.Evaluate(S, new Expression.Arg("P", _item.BasicPrice), E, l, L, R);
            return new[] { S, new Expression.Arg("P", price), E, l, L, R };
        }

        private static Expression.Arg[] Join(Expression.Arg[] _args, params Expression.Arg[] _more)
        {
            var all = new Expression.Arg[_args.Length + _more.Length];
            _args.CopyTo(all, 0);
            _more.CopyTo(all, _args.Length);
            return all;
        }

        /// <summary>
        /// Up to _count different goods open at _level, drawn by weight (1 each when the formula is
        /// empty; W is 1, C the count held).
        /// </summary>
        private static List<ItemData> Pick(List<ItemData> _items, int _count, Expression _weight, int _level)
        {
            var pool = _items.FindAll(t => t.Level <= _level);
            var weights = pool.ConvertAll(t => _weight.IsEmpty ? 1.0 : _weight.Evaluate(new Expression.Arg("W", 1),
                new Expression.Arg("C", Player.Current.Items.ItemCount(t.id)), new Expression.Arg("L", _level), new Expression.Arg("l", t.Level)));
            var picked = new List<ItemData>();
            while (picked.Count < _count && pool.Count > 0)
            {
                double sum = 0;
                foreach (var w in weights)
                    sum += w;
                double roll = Random.value * sum;
                int i = 0;
                while (i < pool.Count - 1 && (roll -= weights[i]) >= 0)
                    i++;
                picked.Add(pool[i]);
                pool.RemoveAt(i);
                weights.RemoveAt(i);
            }
            return picked;
        }
    }
}
