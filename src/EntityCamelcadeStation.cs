/*
 * Runs a caravan station with TaskCount requests drawn from a task generator, a pending arrival
 * time and a count of sends. When the view is enabled, InitCamelcade either calls the caravan back
 * at once or starts a wait timer that polls once a second. As wagons pay for their items,
 * OnComplete calls TrySend, which sends the caravan only after every request is complete and sets
 * NextArriveTime to now plus Cooldown. The timer or SpeedUp then calls the caravan back. On its
 * return the wagons reload, and TakeRewards hands out the rewards and generates a new set of
 * requests. NextArriveTime, sendCount and the requests are saved under the keys a, s and tr.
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
using Message = Mimenia.SDK.Plugins.PushNotifications.Message;

public class EntityCamelcadeStation : EntityRepairable, ISender, EntityDatabase.IStation
{
	[Id(typeof(TaskDatabase))][Header("Tasks")][SerializeField] private int requestGenerator;
	/// <summary>
	/// With the default formula, C = 2 gives 60 + 120 = 180 seconds, and the result stays at 18000
	/// from C = 299 onwards.
	/// </summary>
	[ExpressionArgument("L", 0, "Уровень игрока")]
	[ExpressionArgument("C", 0, "Суммарное количество отправленных поездов")]
	[Tooltip("Суммарное количество отправленных поездов")]
	[SerializeField] private Expression cooldown = new Expression("min( 60 + C * 60, 18000)");
	public TaskData RequestGenerator => TaskDatabase.instance[requestGenerator];

	public EntityPort.Request[] GetRequests()
	{
		return requests;
	}

	/// <summary>
	/// SendTrain increments sendCount before it reads Cooldown, so the first send evaluates C = 1
	/// and waits 120 seconds.
	/// </summary>
	public int Cooldown => cooldown.EvaluateToInt(
		new Expression.Arg("C", sendCount),
		new Expression.Arg("L", Player.level)
	);
	public long NextArriveTime { get; set; }
	public int SecondsTillArrival
	{
		get
		{
			// A value of zero or less means no arrival is pending: Generate sets 0 and SpeedUp
			// sets -1. For example, with NextArriveTime 1000 and a clock of 970 the result is 30,
			// and it is clamped at 0 once the time has passed.
			return (NextArriveTime > 0) ? Mathf.Max(0, (int)(NextArriveTime - Clocks.time)) : 0;
		}
	}

	public event Action OnAvailable;
	public event Action OnSend;
	public event Action OnGenerate;

	#region Camelcade
	public Camelcade Camelcade { get; private set; }

	public bool IsAvailable
	{
		get
		{
			return (Camelcade != null && Camelcade.available);
		}
	}
	#endregion
	int sendCount = 0;

	bool isFirst = false;

	/// <summary>
	/// On the final repair click, a forced set of requests is generated and marked complete, and
	/// the caravan is called back at once. isFirst marks this first gift of rewards for TakeRewards
	/// and CamelcadeReturn.
	/// </summary>
	private void EntityRepaired_OnFinalClick()
	{
		if (!IsRepaired || IsRepairing) return;

		Generate(true);
		foreach (var request in requests)
		{
			request.IsComplete = true;
			Player.Tasks.QuestComplete(request.BaseQuest);
		}

		isFirst = true;

		Anim.SwitchToState("on");
		SpeedUp();
	}

	public bool OnSelect(bool _isCurrent)
	{
		if (!_isCurrent || !isRepaired || Camelcade == null) return false;
		if (Camelcade.available)
		{
			TakeRewards();
		}
		else
		{
			SoaringText.instance.Init(Language.Get("TrainComes"));
		}

		// After SpeedUp, NextArriveTime is -1, so the speed-up window opens only while an arrival
		// still lies ahead.
		if(NextArriveTime>= 0 && NextArriveTime >= Clocks.time)
		{
			GUIManager.Instance.OpenWindow<UISpeedUpStation>(this);
			return true;
		}

		return false;
	}

	public void OnComplete(EntityPort.Request _request)
	{
		// Each wagon's completion closes its quest; TrySend then sends the caravan only once no
		// request is left incomplete.
		Mimenia.SDK.Player.Current.Tasks.QuestComplete(_request.BaseQuest);

		TrySend();
	}

	private void OnLoad(Player _player, bool _isFirst)
	{
		// The handler removes itself first, so it runs once for each subscription, and it ignores
		// load events for other players.
		Player.OnAfterLoaded -= OnLoad;
		if (_player != Player)
		{
			return;
		}
		if (ViewObject == null)
		{
			Debug.LogError("Train is not initialized!");
			return;
		}

		if (Camelcade != null)
		{
			Anim.SwitchToState(isRepaired && !Camelcade.available ? "on" : "off");
		}

		// Removing the handler before adding it keeps a single subscription when the view is
		// enabled again.
		OnFinalClick -= EntityRepaired_OnFinalClick;
		OnFinalClick += EntityRepaired_OnFinalClick;
	}

	private void InitCamelcade()
	{
		Camelcade.onReturn -= OnCamelcadeReturn;
		Camelcade.onReturn += OnCamelcadeReturn;

		// An empty array, as loaded from an empty tr list, is resized to TaskCount null slots.
		if (requests.Length == 0) requests = new EntityPort.Request[TaskCount];

		if (IsRepaired)
		{
			if (Clocks.time > NextArriveTime)
			{
				if (Player.IsCurrent())
				{
					// New requests are generated only for the current player, and only when a slot
					// is null, has no item or has item id -1.
					if (requests.ToList().FindAll(x => x == null || x.Item == null || x.Item.id == -1).Count > 0)
						Generate();
				}
				Camelcade.Summon(CamelcadeReturn, true);
			}
			else
			{
				StartWaitTimer();
			}
		}
	}

	void OnCamelcadeReturn()
	{
		if (!Camelcade.available) return;

		Camelcade.InitCarriages();
		Load();

		OnAvailable.Execute();
	}

	void Load()
	{
		if (!isRepaired) return;
		ViewObject.StartCoroutine(LoadCamels(), ref loadCamelsRoutine);
	}

	Coroutine loadCamelsRoutine;

	IEnumerator LoadCamels()
	{
		// The loop runs over the smaller of the two lengths and waits half a second after each
		// wagon, so three wagons load over about one and a half seconds.
		int max = requests.Length > Camelcade.Carriages.Length
			? Camelcade.Carriages.Length
			: requests.Length;
		for (var i = 0; i < max; i++)
		{
			if (Camelcade.Carriages.Get(i) != null) Camelcade.Carriages[i].Load();
			yield return new WaitForSeconds(0.5f);
		}

		loadCamelsRoutine = null;
	}

	protected override void OnViewEnable()
	{
		base.OnViewEnable();
		Camelcade = GetViewComponentInChildren<Camelcade>();
		if (Camelcade != null) InitCamelcade();

		if (Player.Loaded) OnLoad(Player, true);
		else Player.OnAfterLoaded += OnLoad;
	}

	protected override void OnViewDisable()
	{
		base.OnViewDisable();
		StopWaitTimer();

		Player.OnAfterLoaded -= OnLoad;
	}

	/// <summary>
	/// This starts with one slot; Generate replaces it with an array of TaskCount.
	/// </summary>
	EntityPort.Request[] requests = new EntityPort.Request[1];

	protected override void Init()
	{
		base.Init();
		var data = GetData<ComponentMapObjectData>();
		data.IsDraggable = false;
		Player.OnAfterLoaded += Player_OnAfterLoaded;
	}

	private void Player_OnAfterLoaded(Player _player, bool _isFirst)
	{
		Player.OnAfterLoaded -= Player_OnAfterLoaded;
		var data = GetData<ComponentMapObjectData>();
		data.OnSelectFirst -= OnSelect;
		data.OnSelectFirst += OnSelect;
	}

	public bool IsAllCompleted()
	{
		foreach (var request in requests)
		{
			if (request != null && !request.IsComplete)
				return false;
		}

		return true;
	}

	public void Generate(bool _forced = false)
	{
		if (!IsRepaired && !_forced) return;
		// Resetting the time to 0 lets SendTrain run again, because it refuses while
		// NextArriveTime is greater than 0. OnGenerate makes Camelcade re-initialise each wagon
		// from the new requests.
		NextArriveTime = 0;

		requests = new EntityPort.Request[TaskCount];
		for (var i = 0; i < requests.Length; i++)
		{
			QuestInfo _info = Player.Tasks.AddQuest(RequestGenerator);
			requests[i] = new EntityPort.Request(_info);
		}
		OnGenerate.Execute();
	}

	public bool TrySend()
	{
		foreach (var request in requests)
		{
			if (!request.IsComplete) return false;
		}
		GameCamera.instance.ClearTarget();
		return SendTrain();
	}

	bool SendTrain()
	{
		// A positive time means the caravan is already out; 0 or -1 allow a send.
		if (NextArriveTime > 0) return false;
		sendCount++;
		// For example, at clock 5000 with sendCount now 3, Cooldown is 240, so the caravan arrives
		// at 5240.
		NextArriveTime = Clocks.time + Cooldown;
		Camelcade.ReturnTime = NextArriveTime;
		Camelcade.Send();

		OnSend.Execute();

		Anim.SwitchToState("on");
		StartWaitTimer();
		return true;
	}

	public bool SpeedUp()
	{
		// Setting -1 means no pending arrival, which ends the speed-up window's timer loop and
		// makes SecondsTillArrival 0.
		NextArriveTime = -1;
		if (Camelcade != null)
		{
			Camelcade.Summon(CamelcadeReturn, true);
		}

		StopWaitTimer();
		return true;
	}

	#region Patterns
	public event Action OnRewardsTaken;

	public const int TaskCount = 3;

	public void ForceSummon()
	{
		// If every request is complete, its rewards are added with no display, and any item that
		// does not fit is skipped. New requests then replace the old ones, and the caravan is
		// called back unless it is already at the station.
		if (IsAllCompleted())
		{
			foreach (var request in requests)
			{
				if (request != null)
				{
					foreach (var item in request.Rewards)
					{
						if (Player.Items.CanAddItems(new[] { item }))
						{
							Player.Items.AddItems(new[] { item }, ViewGameObject, StatisticTag.RECIPE, ProcessMethod.Reject, DisplayType.DoNotShow);
						}
					}
				}
			}
		}
		StopWaitTimer();
		Generate(false);
		NextArriveTime = -1;
		if (IsAvailable) return;

		SpeedUp();
	}

	public bool TakeRewards()
	{
		if (!IsAllCompleted()) return false;
		if (Player == null)
		{
			Debug.LogError("EntityTrain's Player is null?");
			return false;
		}
		if (requests == null)
		{
			requests = new EntityPort.Request[0];
			Debug.LogError("Request list is null!");
		}

		// Experience from ExpReward and from reward items with the experience id is summed into
		// one item; other rewards are merged into a single list.
		List<Item> _rewardItems = new List<Item>();
		Item experience = new Item(Player.Items.Experience.id, 0);

		foreach (var request in requests)
		{
			if (request == null) continue;
			experience.Count += request.ExpReward;

			foreach (var item in request.Rewards)
			{
				if (item == null) continue;

				if (item.id == experience.id)
				{
					experience += item;
					continue;
				}

				PlayerItems.AddItemsToListWithoutDuplicates(item, _rewardItems);
			}
		}

		// Storage is checked before anything changes, so on failure the requests stay intact and
		// the storage-extension UI is shown instead.
		if (!Player.Items.CanAddItems(_rewardItems))
		{
			UIExtendStorageInterface.Show(_rewardItems);
			return false;
		}

		if (Camelcade != null)
		{
			var carriages = Camelcade.Carriages;
			if (carriages != null)
			{
				foreach (var carriage in carriages)
				{
					if (carriage == null)
					{
						Debug.LogError("Train's carriage is null?");
						break;
					}
					carriage.PlayCollect();
				}
			}
		}

		if (isFirst)
		{
			isFirst = false;
		}
		else
		{
			for (var i = 0; i < requests.Length; i++)
			{
				requests[i] = null;
			}
		}

		for (var i = 0; i < _rewardItems.Count; i++)
		{
			// Each reward item drops from a wagon chosen by its index in the list.
			var carriage = Camelcade != null
				? Camelcade.Carriages.GetClamped(i)
				: null;
			Player.Items.AddItem(_rewardItems[i],
				carriage != null ? carriage.gameObject : null,
				StatisticTag.QUEST_REWARD, ProcessMethod.Reject, DisplayType.Drop);
		}

		Player.Items.AddItem(experience,
			Camelcade != null ? Camelcade.gameObject : ViewGameObject,
			StatisticTag.QUEST_REWARD, ProcessMethod.Reject, DisplayType.Normal);

		OnRewardsTaken.Execute();

		// Generate replaces the requests array, so the wagons get a fresh set on OnGenerate.
		Generate();

		return true;
	}

	Coroutine waitRoutine;

	private void StopWaitTimer()
	{
		if (waitRoutine != null && ViewObject != null) ViewObject.StopCoroutine(waitRoutine);
		waitRoutine = null;
	}

	public void StartWaitTimer()
	{
		if (!ViewObject) return;
		if (waitRoutine != null) ViewObject.StopCoroutine(waitRoutine);
		waitRoutine = ViewObject.StartCoroutine(RWaitForTime());
	}

	IEnumerator RWaitForTime()
	{
		// The first check is delayed by one frame, and after that the time is polled once a second
		// until it passes NextArriveTime.
		yield return null;
		var waiter = new WaitForSeconds(1);
		while (Clocks.time < NextArriveTime)
		{
			yield return waiter;
		}
		waitRoutine = null;
		Camelcade.Summon(CamelcadeReturn, true);
	}

	void CamelcadeReturn()
	{
		// The camera focuses on the caravan only on the return that follows the repair gift:
		// nothing has been sent yet, all requests are complete and isFirst is still set.
		if (sendCount < 1 && IsAllCompleted() && isFirst)
		{
			GameCamera.instance.ClearTarget();
			GUIManager.Instance.CallInQueue(() =>
			{
				if (Camelcade != null)
					GameCamera.instance.ShowObject(Camelcade.transform, Camelcade.gameObject, false, default, false);
			});
		}
		Anim.SwitchToState("off");
	}

	#endregion

	public override JsonObject Serialize()
	{
		var obj = base.Serialize();
		obj["a"] = NextArriveTime;
		obj["s"] = sendCount;

		// Null slots are skipped, so the saved list can be shorter than requests, and on loading
		// the array takes the saved length.
		var array = new JsonArray(requests.Length);
		for (var i = 0; i < requests.Length; i++)
		{
			if (requests[i] != null)
				array.Add(requests[i].Serialize());
		}
		obj["tr"] = array;
		return obj;
	}

	public override void Deserialize(JsonObject _data)
	{
		base.Deserialize(_data);
		NextArriveTime = _data.Get("a", 0L);

		sendCount = _data.Get("s", 0);

		var arr = _data.Get<JsonArray>("tr");
		if (arr != null)
		{
			requests = new EntityPort.Request[arr.Count];
			for (var i = arr.Count - 1; i >= 0; i--)
			{
				if (arr[i] != null)
					requests[i] = new EntityPort.Request(arr[i] as JsonObject);
			}
		}
		else
		{
			requests = new EntityPort.Request[1];

		}

		// Raising OnGenerate after loading makes the wagons re-initialise from the restored
		// requests.
		OnGenerate.Execute();
	}

	public void Unsuscribe()
	{
		// Camelcade.Init calls this before it subscribes again, so OnComplete is not attached
		// twice to the same wagon.
		if (Camelcade == null || Camelcade.Carriages == null)
			return;

		foreach (var c in Camelcade.Carriages)
			c.OnComplete -= OnComplete;
	}

	public override void Destroy(bool _isClearing = false, bool _removeViewObject = true)
	{
		var data = GetData<ComponentMapObjectData>();
		data.OnSelectFirst -= OnSelect;
		Player.OnAfterLoaded -= Player_OnAfterLoaded;
		base.Destroy(_isClearing, _removeViewObject);
	}

	/// <summary>
	/// Вернуть ссылку на игровой объект, который представляет данного дива на экране.
	/// </summary>
	public GameObject GetViewObject()
	{
		return ViewGameObject;
	}

	/// <summary>
	/// Get tag for title
	/// </summary>
	public string GetTitleTag => "camelcade";
	/// <summary>
	/// Get tag for back timer
	/// </summary>
	public string GetArriveTag => "camel_back_time";
	/// <summary>
	/// Get tag for button get back boat
	/// </summary>
	public string GetButtonTag => "get_back_camel";

    public Message PushMessage()
    {
        var time = SecondsTillArrival;
        // A notification is built only while an arrival is still pending.
        if (time <= 0)
            return null;

        return new Message("train", time, "NOTIF_TRAIN");
    }
}
