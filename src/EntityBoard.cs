/*
 * A quest board entity keeps an array of quest slots, fills empty slots from a task generator, and
 * lets the player complete, reject or speed up those quests. It works only once the player reaches
 * RequiredLevel and, if a station is set, once that station is repaired and not under repair. Init
 * subscribes to level-ups and map clicks. Start hooks the station and fills the slots.
 * OnViewEnable finds the Vehicle and starts the timer coroutine. A rejected quest keeps its slot
 * with an expiry time; RQuestWaiter or Deserialize frees it once that time passes, and
 * GenerateTasks refills every null slot.
 */
using Mimenia.SDK;
using Mimenia.SDK.Entities;
using Mimenia.SDK.Items;
using Mimenia.SDK.Plugins;
using Mimenia.SDK.Quests;
using Mimenia.SDK.Tools;
using System.Collections;
using System.Collections.Generic;
using JetBrains.Annotations;
using UnityEngine;

using Random = UnityEngine.Random;

public class EntityBoard : EntityBase
{
    public int RequiredLevel = 1;
    /// <summary>
    /// Cache for Station; stays null until a lookup finds an EntityRepairable.
    /// </summary>
    private EntityRepairable _station;

    [SerializeField]
    [Id(typeof(EntityDatabase))]
    [Tooltip("Здание, на факт ремонта которого опирается сущность")]
    int station;

    [Id(typeof(TaskDatabase))]
    [Tooltip("Генератор заказов доски")]
    [SerializeField]
    int taskGenerator;

    public bool DoPendRewards;

    [Tooltip("Количество возможных квестодателей")]
    [SerializeField]
    int giverCount;

    [ExpressionArgument("L", 1d, "Уровень игрока")]
    [SerializeField]
    Expression questRejectWait = new Expression("60 * L");

    [ExpressionArgument("L", 1d, "Уровень игрока")]
    [Tooltip("Количество заказов, доступных на доске")]
    [SerializeField]
    Expression taskCount = new Expression("min(9, 2 + L * 0.25)");

    public Vehicle Vehicle { get; private set; }
    public EntityRepairable Station
    {
        get
        {
            if (_station != null)
                return _station;

            // If nothing is found, the cache stays null and the lookup runs again on the next
            // access.
            _station = Player.Entities.GetEntity(EntityDatabase.instance[station]) as EntityRepairable;
            return _station;
        }
    }
    /// <summary>
    /// With no station, only the level check decides.
    /// </summary>
    public bool IsUnlocked { get { return Player.level >= RequiredLevel && (Station == null || (Station.IsRepaired && !Station.IsRepairing)); } }
    /// <summary>
    /// With no Vehicle, for example while the view is disabled, the board counts as available.
    /// </summary>
    public bool IsAvailable { get { return !Vehicle || Vehicle.available; } }
    public TaskData TaskGenerator { get { return TaskDatabase.instance[taskGenerator]; } }

    public virtual int TaskCount
    {
        // With the default expression, level 4 gives 2 + 1 = 3 slots, and level 28 reaches the cap
        // of 9.
        get { return taskCount.EvaluateToInt(new Expression.Arg("L", Player.level)); }
    }

    [NotNull]
    public QuestInfo[] Tasks { get; private set; }

    public readonly List<Item> Rewards = new List<Item>();

    public event System.Action<EntityBoard, QuestInfo> OnQuestComplete;
    public event System.Action<EntityBoard, QuestInfo> OnQuestRejected;
    public event System.Action<EntityBoard> OnGenerateTasks;

    public event System.Action OnUnlocked;
    public event System.Action OnAvailable;

    public event System.Action OnBeforeCollectReward;
    public event System.Action OnBeforeRemoveItems;
    public event System.Action<bool> OnCollectReward;

    private ComponentMapObjectData map;

    protected override void Init()
    {
        base.Init();
        // Starts empty, unless loaded, so that Tasks is never null before GenerateTasks runs.
        if (Tasks == null)
            Tasks = new QuestInfo[0];

        Player.OnLevelUp += OnLvlUP;

        map = GetData<ComponentMapObjectData>();
        map.IsDraggable = false;
        map.OnSelectFirst += Clicked;
    }

    /// <summary>
    /// Below the required level it shows RequiredLevel as floating text and returns true. Otherwise
    /// it returns whether rewards were collected.
    /// </summary>
    protected virtual bool Clicked(bool _b)
    {
        if (Player.level < RequiredLevel)
        {
            SoaringText.instance.Init(RequiredLevel);
            return true;
        }
        return TakeRewards();
    }

    public bool TakeRewards()
    {
        // Nothing to collect, or the vehicle is away.
        if (Rewards.Count == 0 || !IsAvailable)
            return false;

        OnBeforeCollectReward.Execute();

        // Rewards are cleared only when the items were added; on failure they stay for another
        // try.
        if (Player.Items.AddItems(Rewards, ViewGameObject, StatisticTag.RECIPE, ProcessMethod.Reject, DisplayType.Drop))
        {
            OnCollectReward.Execute(true);
            Rewards.Clear();
            return true;
        }
        OnCollectReward.Execute(false);
        return false;
    }

    /// <summary>
    /// Runs when the station is repaired. GenerateTasks with its default true tries to reject every
    /// held quest, so the board gets a fresh set.
    /// </summary>
    void OwnerRepaired()
    {
        GenerateTasks();
        OnUnlocked.Execute();
        if (Vehicle)
            Vehicle.Summon();
    }

    public override void Start()
    {
        base.Start();
        if (Station != null)
        {
            Station.OnFinalClick += OwnerRepaired;
            Station.GetData<ComponentMapObjectData>().OnSelectSecond += OnClickOwner;
        }

        // False keeps loaded quests and fills only the empty slots.
        GenerateTasks(false);
    }

    void OnClickOwner(bool _b)
    {
        map.OnObjectSelect();
    }

    public override void Destroy(bool _isClearing = false, bool _removeViewObject = true)
    {
        Player.OnLevelUp -= OnLvlUP;
        if (Station != null)
        {
            Station.OnFinalClick -= OwnerRepaired;
            Station.GetData<ComponentMapObjectData>().OnSelectSecond -= OnClickOwner;
        }
        base.Destroy(_isClearing, _removeViewObject);
    }

    void OnLvlUP(Player _player)
    {
        if (_player == Player)
        {
            // Raised only on the level-up that exactly reaches RequiredLevel, and only if the
            // station condition also holds.
            if (RequiredLevel == Player.level && IsUnlocked)
                OnUnlocked.Execute();
            GenerateTasks(false);
        }
    }

    public void TryCompleteQuest(QuestInfo _quest, GameObject _dropObject = null)
    {
        // In pended mode the quest's task items are paid now. Its rewards are merged into Rewards
        // and collected later through TakeRewards. Otherwise the helper exchanges the items
        // directly and completes the quest in its callback.
        if (DoPendRewards)
        {
            OnBeforeRemoveItems.Execute();
            Pay(_quest);
        }
        else
            _QuestHelper.TryExchangeItems(_quest, () =>
            {
                OnCollectReward.Execute(true);
                DoCompleteQuest(_quest);
            }, Player);
    }

    void Pay(QuestInfo _quest)
    {
        Payment.Pay(_QuestHelper.ToItems(_quest.tasks), StatisticTag.QUEST_COMPLETE, () =>
        {
            // Rewards are added only after payment succeeds, and before the quest is marked
            // complete.
            PlayerItems.AddItemsToListWithoutDuplicates(_QuestHelper.ToItems(_quest.rewards), Rewards);
            DoCompleteQuest(_quest);
        }, null, Vehicle ? Vehicle.gameObject : null);
    }

    void DoCompleteQuest(QuestInfo _quest)
    {
        Player.Tasks.QuestComplete(_quest);
        OnQuestComplete.Execute(this, _quest);
        if (Vehicle)
            Vehicle.Send();
        // Frees the quest's slot so the GenerateTasks call below refills just that slot.
        Tasks.Replace(_quest, null);
        GenerateTasks(false);
    }

    public bool TryRejectQuest(QuestInfo _quest)
    {
        if (!Player.Tasks.QuestReject(_quest))
            return false;

        // The quest keeps its slot until this expiry. With the default 60 * L at level 3, that is
        // Clocks.time + 180.
        _quest.time = Clocks.time + RejectTime;
        OnQuestRejected.Execute(this, _quest);
        // Without a view the coroutine is not started here; OnViewEnable starts it later.
        if (ViewObject)
            ViewObject.StartCoroutine(RQuestWaiter());
        return true;
    }

    public int RejectTime { get { return questRejectWait.EvaluateToInt(new Expression.Arg("L", Player.level)); } }

    /// <summary>
    /// Waits one frame, then checks once per second. It frees each slot whose reject time has
    /// passed, marks that quest's time -1, and regenerates once per pass. It stops when no pending
    /// timers remain.
    /// </summary>
    IEnumerator RQuestWaiter()
    {
        yield return null;
        var waiter = new WaitForSeconds(1);
        while (true)
        {
            var gotTimers = false;
            var needUpdate = false;
            for (int a = Tasks.Length - 1; a >= 0; a--)
            {
                var task = Tasks[a];
                if (task != null && task.time > 0)
                {
                    if (Clocks.time < task.time)
                        gotTimers = true;
                    else
                    {
                        task.time = -1;
                        Tasks[a] = null;
                        needUpdate = true;
                    }
                }
            }

            if (needUpdate)
                GenerateTasks(false);

            if (!gotTimers)
                yield break;

            yield return waiter;
        }
    }

    public void SpeedUp(QuestInfo _quest)
    {
        // Already expired, so there is nothing to speed up.
        if (_quest.time < Clocks.time)
            return;

        // The gem price comes from the time still remaining.
        Payment.Pay(new Item(Player.Current.Items.Gems.id, GamePricing.SpeedUpPrice(_quest.time - Clocks.time)), StatisticTag.QUEST_SPEED_UP, () =>
        {
            Tasks[Tasks.IndexOf(_quest)] = null;
            GenerateTasks(false);
        }, null, Vehicle ? Vehicle.gameObject : null);
    }

    /// <summary>
    /// With _overrideExisting false, only null slots are filled. With true, an occupied slot is
    /// replaced only if the player's tasks accept rejecting its quest. Does nothing while locked.
    /// </summary>
    public void GenerateTasks(bool _overrideExisting = true)
    {
        if (!IsUnlocked)
            return;

        var count = TaskCount;
        var givers = new List<int>();
        // Resizes to the current TaskCount and copies slots by index; shrinking drops the slots
        // past the new count.
        if (Tasks.Length != count)
        {
            var tasks = Tasks;
            Tasks = new QuestInfo[count];
            for (int a = count - 1; a >= 0; a--)
                Tasks[a] = tasks.Get(a);
        }
        foreach (var task in Tasks)
        {
            if (task != null && task.questGiver != 0)
                givers.AddOnce(task.questGiver);
        }
        // Toggling each id from 1 to giverCount leaves the free givers. For example, with
        // giverCount 4 and givers 2 and 3 in use, the list becomes [1, 4]. In-use ids above
        // giverCount are never toggled, so they remain.
        for (int a = 1; a <= giverCount; a++)
        {
            if (givers.Contains(a))
                givers.Remove(a);
            else
                givers.Add(a);
        }
        bool tasksWasUpdated = false;
        for (int a = Tasks.Length - 1; a >= 0; a--)
        {
            var task = Tasks[a];
            if (task != null && (!_overrideExisting || !Player.Tasks.QuestReject(task)))
                continue;

            task = Player.Tasks.AddQuest(TaskGenerator);
            task.questGiver = (byte)givers.GetRandom(0);
            // Removed so later slots in the same pass do not pick this giver again.
            givers.Remove(task.questGiver);
            tasksWasUpdated = true;
            Tasks[a] = task;
        }
        if (tasksWasUpdated)
            OnGenerateTasks.Execute(this);
    }

    protected override void OnViewEnable()
    {
        base.OnViewEnable();
        // The Vehicle exists only while the view is enabled; its return raises OnAvailable.
        Vehicle = GetViewComponentInChildren<Vehicle>();
        if (Vehicle)
        {
            Vehicle.onReturn += CallAvailable;
            if (IsUnlocked)
                Vehicle.Summon();
        }
        // Started on every view enable so rejected quests loaded from a save still expire.
        ViewObject.StartCoroutine(RQuestWaiter());
    }

    public void ForceSummon()
    {
        if (!Vehicle)
            ViewObjectCreate();

        // Checked again because creating the view is how Vehicle gets assigned.
        if (Vehicle)
            Vehicle.Summon();
    }

    void CallAvailable()
    {
        OnAvailable.Execute();
    }

    protected override void OnViewDisable()
    {
        base.OnViewDisable();
        if (Vehicle)
            Vehicle.onReturn -= CallAvailable;
        Vehicle = null;
    }

    public override JsonObject Serialize()
    {
        var jo = base.Serialize();
        jo["t"] = Tasks.Serialize();
        // Rewards are written only when pending, so an empty list leaves no "rew" key.
        if (Rewards.Count > 0)
            jo["rew"] = Rewards.Serialize();
        return jo;
    }

    public override void Deserialize(JsonObject _data)
    {
        base.Deserialize(_data);
        var tasks = _data.Get<JsonArray>("t");
        // Rebuilds the slots from the saved array with one slot per saved entry, re-registering
        // each quest with the player's tasks.
        Tasks = new QuestInfo[tasks.CountSafe()];
        if (tasks != null)
            for (int a = tasks.Count - 1; a >= 0; a--)
                Tasks[a] = Player.Tasks.AddQuest(tasks[a] as JsonObject);

        Rewards.Clear();
        Rewards.AddRange(Item._ISerializeableHelpers.Deserialize<Item>(_data, "rew"));
        var exptd = false;
        for (int a = Tasks.Length - 1; a >= 0; a--)
        {
            var task = Tasks[a];
            // Drops null slots, expired reject timers, and quests with no tasks or no rewards. Any
            // such case triggers a refill of the empty slots, which does nothing while locked.
            if (task == null || (task.time > 0 && task.time < Clocks.time) || task.tasks.Count == 0 || task.rewards.Count == 0)
            {
                if (task != null)
                {
                    task.time = -1;
                    Tasks[a] = null;
                }
                exptd = true;
            }
        }
        if (exptd)
            GenerateTasks(false);
    }
}
