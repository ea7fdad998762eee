/*
 * A static entity that hands out a premade quest taken from the first database entry of its
 * filter, and once that quest is completed pays its rewards and tries to hand out the next one.
 * Init reads the generator, and OnViewEnable calls GiveQuest, which makes a quest only when none
 * is active and the player has the premade. MakeQuest registers the quest with the player's tasks
 * and starts a coroutine that raises the static OnQuestRemind event. CompleteQuest and
 * OnViewDisable stop that coroutine through the shared remindRoutine field.
 */
using System;
using System.Collections;
using Mimenia.SDK;
using Mimenia.SDK.Quests;
using Mimenia.SDK.Entities;
using Mimenia.SDK.GUI;
using Mimenia.SDK.Items;
using Mimenia.SDK.Plugins;
using UnityEngine;

public class EntityCutsceneMermaid : EntityStatic
{
	public static Action<EntityCutsceneMermaid, QuestInfo> OnQuestRemind;
	public TaskData Generator;
	public QuestInfo Quest { get; protected set; }
	private Coroutine remindRoutine;

	protected override void Init()
	{
		base.Init();
		IsTemporary = false;
		var filter = GetSettings<ComponentFilterSettings>();

		// Without FilterDatabase local data the generator stays null and an error is logged.
		FilterDatabaseLocalData tasks = filter.GetValue<FilterDatabaseLocalData>();
		if (tasks == null)
		{
			Debug.LogError("EntityCustomer must have filter of type FilterDatabase");
			Generator = null;
			return;
		}

		// Only the first entry is used; an empty list throws here, and an entry that is not
		// TaskData leaves Generator null.
		Generator = tasks.entries[0] as TaskData;
	}

	protected bool CanTakeQuest()
	{
		// Allows one active quest at a time.
		return Quest == null && Player.Tasks.GotPremade(Generator);
	}

	protected void TakeQuest()
	{
		if (!CanTakeQuest())
			return;

		Quest = MakeQuest();
		if (Quest == null)
			return;

	}

	/// <summary>
	/// A quest that is passed in replaces any active one. With null, a new quest is made only when
	/// CanTakeQuest holds.
	/// </summary>
	public void GiveQuest(QuestInfo _quest = null)
	{
		if (_quest != null || CanTakeQuest())
			Quest = _quest ?? MakeQuest();
	}

	protected virtual QuestInfo MakeQuest()
	{
		QuestInfo quest = Player.Tasks.AddQuest(Generator);
		// The handle is kept in remindRoutine, so CompleteQuest and OnViewDisable can stop it
		// through the same field.
		ViewObject.StartCoroutine(RemindQuest(quest), ref remindRoutine);
		return quest;
	}

	private IEnumerator RemindQuest(QuestInfo quest)
	{
		if (quest != null && OnQuestRemind != null)
			OnQuestRemind(this, quest);
		yield return new WaitForSeconds(10f);
	}

	public void CompleteQuest()
	{
		ViewObject.StopCoroutine(ref remindRoutine);
		// Order matters: TakeReward reads Quest.rewards, so Quest is cleared only afterwards, and
		// TakeQuest needs it null.
		Controller.Player.Tasks.QuestComplete(Quest);
		TakeReward();
		Quest = null;
		TakeQuest();
	}

	protected override void OnViewDisable()
	{
		base.OnViewDisable();
		ViewObject.StopCoroutine(ref remindRoutine);
	}

	protected virtual void TakeReward()
	{
		foreach (QuestReward reward in Quest.rewards)
			Player.Items.AddItem(reward.itemID, reward.itemCount, ViewGameObject, StatisticTag.TASKS, ProcessMethod.Silent, GetRewardVisibility(reward));
	}

	protected virtual DisplayType GetRewardVisibility(QuestReward _reward)
	{
		// Only hidden rewards that are not experience are shown hidden; experience is always shown
		// normally.
		return _reward.visibility == QuestRewardVisibility.Hidden && _reward.itemID != ItemDatabase.instance.expId
			? DisplayType.Hidden : DisplayType.Normal;
	}

	protected override void OnViewEnable()
	{
		// Each time the view is enabled, a quest is offered if none is active.
		GiveQuest();
	}
}
