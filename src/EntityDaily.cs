/*
 * Daily reward entity, plus an item type whose counts come from expressions. EntityDaily offers
 * the bonus at BonusPosition in an intro or default list, with counts evaluated against the
 * player's level and friend count. Collecting it grants that item and raises events for the view.
 * On a change of date, SkipToNextDay advances or resets the position according to Logic.
 * Visibility depends on level, quest and a saved forced-hidden flag.
 */
using System;
using System.Collections.Generic;
using Mimenia.SDK;
using Mimenia.SDK.Entities;
using Mimenia.SDK.Items;
using Mimenia.SDK.SocialPlatforms;
using Mimenia.SDK.Plugins;
using UnityEngine;
using Item = Mimenia.SDK.Items.Item;

[Serializable]
public class ItemDynamic
{
    public int id;

    public Expression Count = new Expression("1");
	private Item asItem;
	public Item AsItem(params Expression.Arg[] _arguments)
	{
        // Count is evaluated anew on every call, so the amount follows the current argument
        // values.
        return new Item(id, Count.EvaluateToInt(_arguments));
	}

    public ItemData Data
    {
        get
        {
            return ItemDatabase.instance[id];
        }
    }

    public static Item[] AsItems(IList<ItemDynamic> _items, params Expression.Arg[] _arguments)
	{
        Item[] items = new Item[_items.Count];
        for (int i = _items.Count - 1; i >= 0; i--)
            items[i] = _items[i].AsItem(_arguments);
        return items;
    }
}

public class EntityDaily : EntityBase
{
    public enum LogicType
    {
        ResetAfterNDays,
        ResetIfNotDaily
    }

    public int LevelRequired = 1;
    [Id(typeof(QuestDatabase))]
    public int QuestRequired = -1;
    public LogicType Logic;

    [SerializeField, Tooltip("Если истина - сущность будет принудительно скрыта пока значение не будет изменено вручную")]
    bool isForcedHidden;

    public bool IsForcedHidden
    {
        get { return isForcedHidden; }
        set
        {
            if (isForcedHidden == value)
                return;

            isForcedHidden = value;
            
            // Hiding removes the view at once and showing rebuilds it. ViewObjectInstantiate still
            // refuses to build it while IsEnabled is false.
            if (isForcedHidden)
                ViewObjectDestroy();
            else
                ViewObjectCreate();
        }
    }
	public bool IsEnabled
	{
		get
		{
            if (isForcedHidden)
                return false;

			if (Player.level < LevelRequired)
				return false;

			QuestData quest = QuestDatabase.Instance[QuestRequired];
			return quest == null || Player.Quests.IsPlayingOrComplete(quest);
		}
	}


    [ExpressionArgument("L", 1, "Уровень игрока")]
    [SerializeField]
    ItemDynamic[] bonusListIntro = new ItemDynamic[0];
    [SerializeField]
    ItemDynamic[] bonusListDefault = new ItemDynamic[0];
    
    DateTime? firstCollectDate;
    bool useIntroList = true;

    public Item[] BonusList
    {
        get
        {
            // Built fresh on each access, so counts use the player's current level as L and friend
            // count as F.
            return ItemDynamic.AsItems(useIntroList ? bonusListIntro : bonusListDefault,
                    new Expression.Arg("L", Player.level),
                    new Expression.Arg("F", SocialManager.friends.Count)
                    );
        }
    }
    public int BonusPosition { get; private set; }
    public event Action OnBeforeCollected;
    public event Action OnCollected;
    public event Action OnReady;

    bool isCollected;
    public bool IsCollected
    {
        get
        {
            return isCollected;
        }
        set
        {
            if (IsCollected == value)
                return;

            isCollected = value;

            // Order matters: OnBeforeCollected lets the view start holding item effects before the
            // grant, and OnCollected lets it take them afterwards.
            if (isCollected)
            {
                OnBeforeCollected.Execute();
                Player.Items.AddItem(BonusList[BonusPosition], ViewGameObject, StatisticTag.REWARD_DAILY, 
                ProcessMethod.CheckLimits, DisplayType.Drop);
                // Only the first collection of a run records a date. It is the start day that
                // ResetAfterNDays measures from, and a reset clears it.
                if (firstCollectDate == null)
                    firstCollectDate = DateTime.Now.Date;
                OnCollected.Execute();
            }
            else
            { 
                ShowReady();
            }
        }
    }

    public void DoCollect()
    {
        IsCollected = true;
    }

    protected override void Init()
    {
        base.Init();
        ComponentMapObjectData _mapObjectData = GetData<ComponentMapObjectData>();
        _mapObjectData.IsClickableSet(this, true, 10);
        _mapObjectData.IsDraggable = false;
        // An empty intro list sends the entity straight to the default list.
        if (useIntroList && bonusListIntro.Length == 0)
            useIntroList = false;
        // Level-ups and quest orders retry building a view that IsEnabled blocked earlier. Destroy
        // removes both handlers.
        Player.OnLevelUp += TryCreate;
        Player.Quests.QuestsStory.OnOrder += TryCreate;
    }

    public override void Destroy(bool _isClearing = false, bool _removeViewObject = true)
    {
        base.Destroy(_isClearing, _removeViewObject);
        Player.OnLevelUp -= TryCreate;
        Player.Quests.QuestsStory.OnOrder -= TryCreate;
    }

    void TryCreate(Player _player)
    {
        ViewObjectCreate();
    }

    void TryCreate(QuestActionsOrder _questActionsOrder)
    {
        if (_questActionsOrder.OwnerQuest.id == QuestRequired)
            ViewObjectCreate();
    }

    protected override GameObject ViewObjectInstantiate(EntityData _entity)
    {
        return IsEnabled ? base.ViewObjectInstantiate(_entity) : null;
    }

    protected override void OnViewEnable()
    {
        base.OnViewEnable();
        if (!IsCollected)
            ShowReady();
    }

    void ShowReady()
    {
        OnReady.Execute();
    }

    public override JsonObject Serialize()
    {
        JsonObject d = base.Serialize();
        // Advancing the day before writing makes the saved position and flags match the new date.
        if (Player.Current.IsDateChangedNow)
            SkipToNextDay(true);
        d["cl"] = IsCollected;
        d["b"] = BonusPosition;
        if (firstCollectDate != null)
            d["dt"] = firstCollectDate.Value.ToBinary();
        if (useIntroList)
            d["in"] = true;
        if (isForcedHidden)
            d["h"] = true;
        return d;
    }

    public override void Deserialize(JsonObject _data)
    {
        base.Deserialize(_data);

        isCollected = JSONHelper.Get<bool>(_data, "cl", false);
        if (_data != null && _data.ContainsKey("dt"))
            firstCollectDate = DateTime.FromBinary(JSONHelper.Get<long>(_data, "dt", 0));
        else
            firstCollectDate = null;
        // A missing "in" key means the default list was in use. With no saved data, a fresh entity
        // starts on the intro list when it has one.
        useIntroList = (_data == null || _data.ContainsKey("in")) && bonusListIntro.Length > 0;
        
        BonusPosition = JSONHelper.Get<int>(_data, "b", 0);
        isForcedHidden = JSONHelper.Get<bool>(_data, "h", false);

        // The date may have changed while the game was not running. IsDaily decides whether
        // ResetIfNotDaily keeps the run going.
        if (Player.Current.IsDateChanged)
            SkipToNextDay(Player.Current.IsDaily);

        QuestData quest = QuestDatabase.Instance[QuestRequired];
        // Stricter than IsEnabled: here the quest must be complete, not just playing, or the
        // entity is forced hidden.
        if (quest != null && !Player.Quests.IsComplete(quest))
            IsForcedHidden = true;
    }

    public void SkipToNextDay(bool _isDaily)
    {
		bool skip;
		switch (Logic)
		{
			case LogicType.ResetAfterNDays:
                // && binds tighter than ||, so the run resets when more days than bonuses have
                // passed since the first collection, or when the position is already past the end.
                // Otherwise a collected bonus moves the position on, and stepping past the last
                // one, for example from 2 to 3 in a list of 3, resets as well.
                if (firstCollectDate != null && DateTime.Now > firstCollectDate.Value.AddDays(BonusList.Length) ||
                    BonusPosition >= BonusList.Length)
                    skip = true;
                else if (isCollected)
                    skip = ++BonusPosition >= BonusList.Length;
                else
                    skip = false;
				break;

			case LogicType.ResetIfNotDaily:
				// A day that is not daily restarts the run. A daily one moves a collected position
				// on, holding at the last default bonus; for example, 4 stays 4 in a list of 5.
				skip = !_isDaily;
                if (!skip && isCollected)
                {
                    // Collecting the last intro bonus switches to the default list from its start.
                    if (useIntroList && BonusPosition >= BonusList.Length - 1)
                        skip = true;
                    BonusPosition = Math.Min(BonusList.Length - 1, BonusPosition + 1);
                }
				break;
            default:
                skip = false;
                break;
        }

        if (skip)
        {
            // Every reset leaves the intro list for good and starts the default list at its first
            // bonus.
            BonusPosition = 0;
            firstCollectDate = null;
            useIntroList = false;
        }

        // Always ends with the bonus uncollected, which raises OnReady only if it was collected
        // before.
        IsCollected = false;
    }
}
