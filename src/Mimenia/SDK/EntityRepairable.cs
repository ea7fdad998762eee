/*
 * Selecting the station on the map runs a chain of checks (already repaired, still timing, level,
 * quests) before paying the recipe's components, which either starts a timer or, for zero time,
 * finishes at once. Init reads the recipe and hooks the map object's first-selection event,
 * OnRepairSelect drives the flow, and StartRepairing and CompleteRepairing change the state.
 * repairEnd and isRepaired together give three states: idle (0, false), repairing (end time,
 * false) and repaired (true), which Serialize and Deserialize keep across saves.
 */
using System;
using Mimenia.SDK.Entities;
using Mimenia.SDK.Items;
using Mimenia.SDK.Plugins;
using Mimenia.SDK.Tools;
using UnityEngine;

namespace Mimenia.SDK
{
    /// <summary>
    /// A broken station the player repairs: the first recipe of its job queue gives the level, the
    /// price and the time; a click once the time is up finishes it.
    /// </summary>
    public class EntityRepairable : EntityBase, EntityDatabase.IUnlockable
    {
        public event Action<bool> OnConfirm;
        public event Action OnFinalClick;
        public event Action<EntityDatabase.IUnlockable> OnRepaired;

        protected bool isRepaired;
        long repairEnd;

        public ItemCraftData RepairInfo { get; protected set; }
        public ComponentAnimatorData Anim { get; private set; }

        public bool IsRepaired
        {
            get { return isRepaired; }
            protected set
            {
                isRepaired = value;
                if (value)
                    OnRepaired.Execute(this);
            }
        }

        public bool IsRepairing
        {
            get { return repairEnd > 0 && !isRepaired; }
        }

        protected override void Init()
        {
            base.Init();
            Anim = GetData<ComponentAnimatorData>();
            var job = GetData<ComponentJobQueueData>();
            // Without a job queue RepairInfo stays null, so OnRepairSelect ignores every click and
            // GetUnlockLevel gives 1.
            if (job != null)
                RepairInfo = job.Settings.RecipeList.First(null);

            var map = GetData<ComponentMapObjectData>();
            if (map != null)
                map.OnSelectFirst += OnRepairSelect;
        }

        bool OnRepairSelect(bool _isCurrent)
        {
            // Returns false only here: not the current selection, already repaired or no recipe;
            // every other branch handles the click and returns true.
            if (!_isCurrent || isRepaired || RepairInfo == null)
                return false;

            if (IsRepairing)
            {
                // With Clocks.time at 1000 and a recipe Time of 60, repairEnd is 1060: a click at
                // 1030 shows the remaining 30 as time, and a click at 1060 or later completes.
                if (Clocks.time >= repairEnd)
                    CompleteRepairing();
                else
                    SoaringText.instance.Init(Clocks.SecToTime(repairEnd - Clocks.time));
                return true;
            }

            if (Player.level < RepairInfo.Level)
            {
                SoaringText.instance.Init(RepairInfo.Level, 1f);
                return true;
            }

            if (!CheckQuests())
                return true;

            // StartRepairing is the callback handed to Payment.Pay, so the timer starts from that
            // call and not here.
            Payment.Pay(RepairInfo.Components, StatisticTag.REPAIR, StartRepairing, null, ViewGameObject);
            return true;
        }

        void StartRepairing()
        {
            // A recipe with no time completes on payment without ever setting repairEnd.
            if (RepairInfo.Time <= 0)
            {
                CompleteRepairing();
                return;
            }

            repairEnd = Clocks.time + RepairInfo.Time;
            OnConfirm.Execute(true);
        }

        /// <summary>
        /// Quest gate checked before the repair is paid; stations with story quests override it.
        /// </summary>
        protected virtual bool CheckQuests()
        {
            return true;
        }

        protected virtual void CompleteRepairing()
        {
            repairEnd = 0;
            if (RepairInfo.Item != null)
                Player.Items.AddItem(RepairInfo.Item, ViewGameObject, StatisticTag.REPAIR, ProcessMethod.ForcedAdd);
            // Set through the property so OnRepaired is raised; the reward item is added before it
            // and OnFinalClick follows it.
            IsRepaired = true;
            OnFinalClick.Execute();
        }

        public int GetUnlockLevel()
        {
            return RepairInfo != null ? RepairInfo.Level : 1;
        }

        public override JsonObject Serialize()
        {
            var data = base.Serialize();
            // Only one key is written: "r" once repaired, else "re" with the end time while
            // repairing; an idle station writes neither.
            if (isRepaired)
                data["r"] = true;
            else if (repairEnd > 0)
                data["re"] = repairEnd;
            return data;
        }

        public override void Deserialize(JsonObject _data)
        {
            base.Deserialize(_data);
            // An older trader's save keeps its rewards under "r": only a true mark repairs.
            isRepaired = _data.Get<object>("r") is true;
            // A missing "re" gives 0, the idle state. The field is set directly rather than
            // through IsRepaired, so loading a repaired station doesn't raise OnRepaired.
            repairEnd = JSONHelper.Get(_data, "re", 0L);
        }
    }
}
