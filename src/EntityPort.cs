/*
 * Runs a port whose ship carries item requests. Generate creates BoxCount requests, each wrapping
 * a quest added from RequestGenerator. Once all requests are complete, TrySendShip sends the ship
 * for a cooldown that grows with SendCount, and a once-a-second coroutine summons it back. After
 * ShipReturn, TakeRewards pays out each request's items and experience, then new requests are
 * generated two seconds later. Repair state picks the sad or happy mob and drives the story quests
 * in RefreshQuests. Requests, send counts and the arrival time go through Serialize and
 * Deserialize.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Mimenia.SDK;
using Mimenia.SDK.Entities;
using Mimenia.SDK.GUI;
using Mimenia.SDK.Items;
using Mimenia.SDK.Plugins;
using static Mimenia.SDK.Plugins.PushNotifications;
using Mimenia.SDK.Quests;
using Mimenia.SDK.Tools;
using UnityEngine;

[RequireComponent(typeof(ComponentMapObject))]
public class EntityPort : EntityRepairable, ISender, EntityDatabase.IStation
{
    /// <summary>
    /// One request holds the item asked for, a completion flag, an experience reward kept apart
    /// from item rewards, and the quest it came from.
    /// </summary>
    public class Request : ISerializable<JsonObject>
    {
        public Item Item;
        public bool IsComplete;
        public short ExpReward;
        public Item[] Rewards;
        public QuestInfo BaseQuest;

        public Request(QuestInfo _quest)
        {
            if (_quest.tasks.Count > 1)
                Debug.LogWarning("Camelcade got a task with " + _quest.tasks.Count + " requests. Only first item saved.");

            // Only the first task's item is kept; a quest with no tasks gives a null Item, and
            // such a request serializes to an empty object.
            Item = _quest.tasks.Count > 0 ? _quest.tasks[ 0 ].Item : null;
            BaseQuest = _quest;
            var rewards = new List<Item>(_quest.rewards.Count);
            foreach (var reward in _quest.rewards)
            {
                // A reward whose id equals the experience id goes into ExpReward, cast to short,
                // instead of Rewards; if there are several, the last one wins.
                if (reward.Item.id == ItemDatabase.instance.expId)
                {
                    ExpReward = (short)reward.itemCount;
                    continue;
                }

                rewards.Add(reward.Item);
            }

            Rewards = rewards.ToArray();
        }

        public Request(JsonObject _data)
        {
            Deserialize(_data);
        }

        public JsonObject Serialize()
        {
            var data = new JsonObject();
            if (Item != null)
            {
                data["i"] = Item.Serialize();
                // "c" is written only when true; Deserialize defaults it to false.
                if (IsComplete) data["c"] = true;
                data["e"] = ExpReward;
                var rewards = new JsonArray(Rewards.Length);
                for (int i = 0; i < Rewards.Length; i++)
                    rewards.Add(Rewards[ i ].Serialize());
                data["r"] = rewards;

                data["q"] = BaseQuest.Serialize();
            }

            return data;
        }

        public void Deserialize(JsonObject _data)
        {
            Item = new Item(JSONHelper.Get<JsonObject>(_data, "i"));
            IsComplete = JSONHelper.Get(_data, "c", false);
            ExpReward = JSONHelper.Get<short>(_data, "e");
            var rewsData = JSONHelper.Get<JsonArray>(_data, "r");
            if (rewsData != null)
            {
                Rewards = new Item[rewsData.Count];
                for (int i = rewsData.Count - 1; i >= 0; i--)
                    Rewards[ i ] = new Item((JsonObject) rewsData[ i ]);
            }
            else
                Rewards = new Item[0];

            BaseQuest = new QuestInfo();
            if (_data.ContainsKey("q"))
                BaseQuest.Deserialize(JSONHelper.Get<JsonObject>(_data, "q"));
            // Restored quests always get the Boat type, whatever the saved data holds.
            BaseQuest.type = QuestType.Boat;
        }
    }

    [Header("Tasks")]
    [Id(typeof(TaskDatabase)), SerializeField]
    int requestGenerator;

    public TaskData RequestGenerator
    {
        get { return TaskDatabase.instance[requestGenerator]; }
    }

    [Id(typeof(QuestDatabase)), SerializeField, Tooltip("Зависимые квесты")]
    int[] quests;

    [ExpressionArgument("c", 0, "Количество кораблей, отплавленных за сегодня")]
    [ExpressionArgument("C", 0, "Суммарное количество отправленных кораблей")]
    [SerializeField]
    Expression cooldown = new Expression("min( 60 + C * 60, 18000)");

    public int Level
    {
        get { return RepairInfo.Level; }
    }

    public EntityNPC Mob { get; private set; }

    private EntityData mobData;

    [NonSerialized]
    public int SendCountToday;
    [NonSerialized]
    public int SendCount;

    public int Cooldown
    {
        get
        {
            // With the default formula, SendCount 2 gives min(60 + 120, 18000) = 180 seconds; the
            // 18000 cap is reached from SendCount 299 on.
            return
                cooldown.EvaluateToInt(new Expression.Arg("C", SendCount), new Expression.Arg("c", SendCountToday));
        }
    }

    public long NextArriveTime { get; set; }
    public int SecondsTillArrival
    {
        get
        {
            // A NextArriveTime of zero or less means no ship is out and gives 0; otherwise the
            // remaining seconds are clamped at 0, e.g. arrival 1000 at time 940 gives 60.
            return NextArriveTime > 0 ? Mathf.Max(0, (int)(NextArriveTime - Clocks.time)) : 0;
        }
    }

    public event Action OnGenerate, OnShipSend;
    public event Action<Request> OnRequestComplete;
    public event Action OnGotReward;
    /// <summary>
    /// Number of requests each Generate creates.
    /// </summary>
    public int BoxCount = 3;

    private Request[] requests = new Request[0];

    Coroutine waitRoutine;
    DeskShipController shipController;
    public FlyingShip Ship { get; private set; }

    public bool IsAvailible
    {
        get { return Level <= Player.level && IsRepaired; }
    }

    public bool IsCollected
    {
        get;
        set;
    }

    protected override void Init()
    {
        base.Init();

        // The port cannot be dragged, and selecting it first routes to OnSelect.
        var mapObject = GetData<ComponentMapObjectData>();
    	mapObject.IsDraggable = false;
        mapObject.OnSelectFirst += OnSelect;

        // mobData starts as the sad mob; DidRepaired and Serialize switch it by repair state.
        mobData = FilterValues.GetValue<EntityData>(EntityData, "sadMob");
    }

    public override void Start()
    {
        base.Start();

        // Removing before adding keeps a single DidRepaired handler, since Deserialize subscribes
        // the same way.
        OnRepaired -= DidRepaired;
        OnRepaired += DidRepaired;

        if (mobData)
        {
            if (!IsRepaired)
            {
                // Before repair, an existing entity for the sad mob is reused, or a new one is
                // created, then adopted by SaveMob.
                Mob = Controller.GetEntity(mobData) as EntityNPC;
                if (Mob == null)
                    Mob = (EntityNPC)EntityBase.Create(mobData, Vector3.zero, null, Controller);

                SaveMob(Mob);
            }
            else
                RemoveMob(Mob, true);

            // These static events are unsubscribed in Destroy.
            EntityBase.OnEntityCreate += SaveMob;
            EntityBase.OnEntityDestroy += RemoveMob;
        }
    }

    void RemoveMob(EntityBase _entityBase, bool _b)
    {
        if (Mob == null || Mob != _entityBase)
            return;
        Mob.OnThisVisibilityConfirm -= DisableMob;
        Mob = null;
    }

    void SaveMob(EntityBase _entityBase)
    {
        // Adopts an entity only when it uses mobData, no mob is held yet and it is an EntityNPC;
        // the assignment sits inside the condition.
        if (_entityBase.EntityData != mobData || Mob != null || (Mob = _entityBase as EntityNPC) == null)
            return;

        Mob.OnThisVisibilityConfirm += DisableMob;
    }

    bool DisableMob(EntityBase _entityBase)
    {
        // Returns false only when the port is repaired and either unavailable or its ship is away;
        // every other case returns true.
        if (IsRepaired)
        {
            if (!IsAvailible || (Ship != null && !Ship.available))
                return false;
        }

        return true;
    }

    void DidRepaired(EntityDatabase.IUnlockable _unlockable)
    {
        // Runs only once repair has finished.
        if (!IsRepaired || IsRepairing)
            return;

		mobData = FilterValues.GetValue<EntityData>(EntityData, "happyMob");
    	// Forced generation replaces the requests even when not yet available. Every request is
    	// then marked complete and its quest finished, and the ship is sped back so rewards can be
    	// taken.
    	Generate(true);
		foreach (var request in requests)
		{
			request.IsComplete = true;
            // ReSharper disable once ExceptionNotDocumented
			Player.Tasks.QuestComplete(request.BaseQuest);
        }
    	Ship.SpeedUp(ShipReturn);
    }

    public bool OnSelect(bool isCurrent)
    {
        // Checks run in order: a level lock shows the required level, an unrepaired port ignores
        // the click, a docked ship pays out only when all requests are complete, and a ship at sea
        // either reports it is due back or opens the speed-up window.
        if (!isCurrent)
            return false;

        // ReSharper disable once PossibleNullReferenceException
        if (Level > Player.level)
        {
            SoaringText.instance.Init(Level, 1f);
            return false;
        }

        if (!IsRepaired)
            return false;

        if (Ship.available)
        {
            // ReSharper disable once ExceptionNotDocumented
            if (IsAllCompleted())
            {
                TakeRewards();
                return true;
            }

            return false;
        }
        else
        {
            // A negative or already passed arrival time means the ship is due, so only a text is
            // shown.
            if (NextArriveTime < 0 || NextArriveTime < Clocks.time)
                SoaringText.instance.Init(Language.Get("ship_back"));
            else // ReSharper disable once ExceptionNotDocumented
                GUIManager.Instance.OpenWindow<UISpeedUpStation>(this);
        }

        return true;
    }

    protected override bool CheckQuests()
    {
        // Needs at least three entries in quests; the third must be playing or done for this to
        // pass.
        if (!Player.Quests.IsPlayingOrComplete(QuestDatabase.Instance[quests[2]]))
        {
            SoaringText.instance.Init("wait_button".Localize());
            return false;
        }

        return true;
    }

    public bool HaveCompleteQuests()
    {
        foreach (var request in requests)
        {
            if (request.IsComplete)
                return true;
        }

        return false;
    }

    public event Action OnRewardTaken;

    public bool TakeRewards()
    {
        // IsCollected blocks a second payout until ShipReturn clears it.
        if (IsCollected)
            return false;

        // The deduplicated list serves only the capacity check; the payout below adds each
        // request's full rewards.
        var rewards = new List<Item>();
        foreach (var request in requests)
            PlayerItems.AddItemsToListWithoutDuplicates(request.Rewards, rewards);

        if (!Player.Items.CanAddItems(rewards, ProcessMethod.Reject))
        {
            UIExtendStorageInterface.Show(rewards);
            return false;
        }

        foreach (var request in requests)
        {
            var allItems = new List<Item>(request.Rewards.Length + 1);
            allItems.AddRange(request.Rewards);
            // Experience is added as an extra item. Drops start from the request's box when the
            // controller has one, otherwise from the ship.
            if (request.ExpReward > 0)
                allItems.Add(new Item(ItemDatabase.instance.exp, request.ExpReward));

            // ReSharper disable once ExceptionNotDocumented
            var box = shipController.GetBox(request);
            Player.Items.AddItems(allItems,
                (box != null ? box.gameObject : Ship.gameObject), StatisticTag.RECIPE, ProcessMethod.NoCheck,
                DisplayType.Drop);
        }

        IsCollected = true;
        // ReSharper disable once ExceptionNotDocumented
        OnRewardTaken.Execute();

        // Runs on the ship controller, so the view must be enabled here.
        shipController.StartCoroutine(WaitAndGenerate());

        return true;
    }

    IEnumerator WaitAndGenerate()
    {
        yield return new WaitForSeconds(2);
        // Clearing requests first keeps Generate from cancelling the quests of the requests just
        // paid out.
        requests = null;
        Generate();

        // ReSharper disable once ExceptionNotDocumented
        OnGotReward.Execute();
    }

    public override void Destroy(bool _isClearing = false, bool _removeViewObject = true)
    {
        base.Destroy(_isClearing, _removeViewObject);

        // Releases the mob and unsubscribes from the static entity events and the story event.
        RemoveMob(Mob, true);

        EntityBase.OnEntityCreate -= SaveMob;
        EntityBase.OnEntityDestroy -= RemoveMob;

        Player.Quests.QuestsStory.OnBegin -= RefreshQuests;
    }

    public void ForceStart()
    {
        // When requests are not all complete, the repair handling runs to complete them; the story
        // quests are then synced.
        if (!IsAllCompleted())
            DidRepaired(this);
        RefreshQuests();
    }

    public bool IsAllCompleted()
    {
        foreach (var request in requests)
        {
            if (!request.IsComplete)
                return false;
        }

        return true;
    }

    public void Generate(bool _forced = false)
    {
        // Skipped unless the port is available or the call is forced. Quests of existing requests
        // are cancelled first. Resetting NextArriveTime to 0 is what lets SendShip run again.
        if (!IsAvailible && !_forced)
            return;

        if (requests != null)
        {
            foreach (var request in requests)
                // ReSharper disable once ExceptionNotDocumented
                Player.Tasks.QuestCancel(request.BaseQuest);
        }

        NextArriveTime = 0;
        requests = new Request[BoxCount];
        for (int i = 0; i < requests.Length; i++)
        {
            // ReSharper disable once ExceptionNotDocumented
            var tq = Player.Tasks.AddQuest(RequestGenerator);
            requests[ i ] = new Request(tq);
        }

        OnGenerate.Execute();
    }

    public bool TrySendShip()
    {
        // Sends only when every request is complete; an empty request array counts as complete.
        foreach (var request in requests)
        {
            if (!request.IsComplete)
                return false;
        }

        return SendShip();
    }

    bool SendShip()
    {
        // After a return, NextArriveTime stays above 0 until Generate resets it, so a send in
        // between is refused.
        if (NextArriveTime > 0)
            return false;

        // Counts are raised before Cooldown is read, so the first send uses C = 1: min(60 + 60,
        // 18000) = 120 seconds with the default formula.
        SendCount++;
        SendCountToday++;
        NextArriveTime = Clocks.time + Cooldown;
        Ship.ReturnTime = NextArriveTime;
        Ship.Send();
        OnShipSend.Invoke();
        StartWaitTimer();

        if (Mob != null)
        {
            ClickerObjectBase.PlayPuff(Mob.ViewObjectWorldPosition);
            Mob.ViewObjectDestroy();
        }

        return true;
    }

    public bool SpeedUp()
    {
        // Returns false when nothing is pending. Otherwise it moves the arrival to now so the ship
        // returns at once through ShipReturn, and stops the timer so it does not summon the ship
        // again.
        if (SecondsTillArrival <= 0)
            return false;

        NextArriveTime = Clocks.time;
        if (Ship != null)
            Ship.SpeedUp(ShipReturn);

        StopWaitTimer();

        return true;
    }

    void StopWaitTimer()
    {
        if (waitRoutine != null && ViewObject != null)
            ViewObject.StopCoroutine(waitRoutine);
        waitRoutine = null;
    }

    void StartWaitTimer()
    {
        // The coroutine runs on the view object, so no timer starts without a view; OnViewEnable
        // starts it again later.
        if (ViewObject == null)
            return;

        if (waitRoutine != null)
            ViewObject.StopCoroutine(waitRoutine);

        waitRoutine = ViewObject.StartCoroutine(RWaitForTime());
    }

    IEnumerator RWaitForTime()
    {
        // Waits one frame, then checks once a second until the arrival time passes, and summons
        // the ship with ShipReturn as its callback.
        yield return null;

        var waiter = new WaitForSeconds(1);
        while (Clocks.time < NextArriveTime)
            yield return waiter;

        waitRoutine = null;
        Ship.Summon(ShipReturn);
    }

    protected override void OnViewEnable()
    {
        base.OnViewEnable();
        // ReSharper disable once ExceptionNotDocumented
        shipController = this.GetViewComponentInChildren<DeskShipController>();
        // ReSharper disable once ExceptionNotDocumented
        Ship = this.GetViewComponentInChildren<FlyingShip>();

        // When the view is enabled, an overdue ship is brought back at once; otherwise the timer
        // resumes.
        if (IsAvailible)
        {
            if (Clocks.time > NextArriveTime)
                Ship.SpeedUp(ShipReturn);
            else
                StartWaitTimer();
        }
    }

    public event Action OnShipReturn;
    public void ShipReturn()
    {
        // Clearing IsCollected lets TakeRewards pay out again.
        IsCollected = false;
        if (OnShipReturn != null)
            // ReSharper disable once ExceptionNotDocumented
            OnShipReturn.Execute();
        AudioController.Play("ship");
        // Any current mob is destroyed and a fresh one is created from mobData. It is then shown
        // at a random pirate zone position, with a greeting if it is a citizen.
        if (mobData != null)
        {
            if (Mob != null)
                Mob.Destroy();

            Mob = (EntityNPC)EntityBase.Create(mobData, Vector3.zero, null, Controller);
        }

        if (Mob != null)
        {
            Mob.ViewObjectCreate(Player.Entities.GetEntities<EntityPirateZone>().GetRandom().ViewObjectPosition);
            var mobc = Mob as EntityCitizen;
            if (mobc != null)
                mobc.PlayHello("Hello");
            ClickerObjectBase.PlayPuff(Mob.ViewObjectWorldPosition);
        }
    }

    protected override void OnViewDisable()
    {
        shipController = null;
        Ship = null;
        StopWaitTimer();
    }

    public override JsonObject Serialize()
    {
        // ReSharper disable once ExceptionNotDocumented
        var data = base.Serialize();

        var arr = new JsonArray(requests.Length);
        foreach (var request in requests)
            arr.Add(request.Serialize());
        data["rew"] = arr;
        data["s"] = SendCount;
        // Today's count is left out when the date changed now, so loading falls back to 0.
        if (!Player.IsDateChangedNow)
            data["st"] = SendCountToday;

        // "a" is written only while an arrival time is set; loading defaults it to 0.
        if (NextArriveTime > 0)
            data["a"] = NextArriveTime;

        // Saving also refreshes mobData to match the current repair state.
        mobData = FilterValues.GetValue<EntityData>(EntityData, IsRepaired ? "happyMob" : "sadMob");
        return data;
    }

    void RefreshQuests()
    {
        // Syncs the story quests with repair state. If repaired and the third is done, every
        // listed quest is completed. If repaired and the second is not done, the first three are
        // completed. Otherwise, if the third is playing or done, the first two are completed.
        if (IsRepaired && Player.Quests.IsComplete(QuestDatabase.Instance[quests[2]]))
        {
            foreach (var q in quests)
                Player.Quests.QuestsStory.ForceCompleteQuest(QuestDatabase.Instance[q]);
        }

        else if (IsRepaired && !Player.Quests.IsComplete(QuestDatabase.Instance[quests[1]]))
        {
            Player.Quests.QuestsStory.ForceCompleteQuest(QuestDatabase.Instance[quests[0]]);
            Player.Quests.QuestsStory.ForceCompleteQuest(QuestDatabase.Instance[quests[1]]);
            Player.Quests.QuestsStory.ForceCompleteQuest(QuestDatabase.Instance[quests[2]]);
        }

        else if (Player.Quests.IsPlayingOrComplete(quests[2]))
        {
            Player.Quests.QuestsStory.ForceCompleteQuest(QuestDatabase.Instance[quests[0]]);
            Player.Quests.QuestsStory.ForceCompleteQuest(QuestDatabase.Instance[quests[1]]);
        }
    }

    public override void Deserialize(JsonObject _data)
    {
        base.Deserialize(_data);
        NextArriveTime = JSONHelper.Get(_data, "a", 0L);
        SendCount = JSONHelper.Get(_data, "s", 0);
        // Today's count resets to 0 when the date has changed.
        SendCountToday = Player.IsDateChanged ? 0 : JSONHelper.Get(_data, "st", 0);

        var arr = JSONHelper.Get<JsonArray>(_data, "rew");
        if (arr != null)
        {
            requests = new Request[arr.Count];
            for (int i = arr.Count - 1; i >= 0; i--)
                requests[ i ] = new Request((JsonObject)arr[ i ]);
        }
        else
        {
            // With no saved requests, fresh ones are generated regardless of availability.
            requests = new Request[0];
            Generate(true);
        }

        OnRepaired -= DidRepaired;
        OnRepaired += DidRepaired;

        RefreshQuests();
    }

    public Request[] GetRequests()
    {
        return requests;
    }

    public GameObject GetViewObject()
    {
        return ViewGameObject;
    }

    public string GetTitleTag { get { return "ship_quest"; } }

    public string GetArriveTag { get { return "ship_back_time"; } }

    public string GetButtonTag { get { return "get_back_ship"; } }

    public Message PushMessage()
    {
        // Returns a notification with the remaining seconds while the ship is away, or null once
        // it is back.
        var seconds = SecondsTillArrival;
        if (SecondsTillArrival > 0)
            return new Message("port", seconds, "NOTIF_PORT");

        return null;
    }
}
