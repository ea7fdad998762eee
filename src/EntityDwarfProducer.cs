/*
 * A business entity that starts broken and is repaired by paying a recipe's components. The repair
 * either finishes at once or runs as a job, shown as a tent while it runs when the map settings
 * give a tent height. Clicks go through the map's OnSelectFirst handler, which picks between a
 * progress window, finalizing a finished job, unlocking the area, a level hint or a payment
 * dialog. The IsRepaired setter refreshes the view mode and raises the repaired events. Serialize
 * writes the repaired flag and skips untouched entities that still sit at their default position.
 */
using System;
using Mimenia.SDK;
using Mimenia.SDK.Entities;
using Mimenia.SDK.GUI;
using Mimenia.SDK.Items;
using Mimenia.SDK.Networking;
using Mimenia.SDK.Plugins;
using UnityEngine;

public class EntityDwarfProducer : EntityBusiness, TentGenerator.ITent, EntityDatabase.IUnlockable
{
	public static event Action<EntityBase> OnEntityRepaired;

	public Mimenia.SDK.ItemCraftData RepairInfo { get; protected set; }
	public bool IsRepaired
	{
		get { return isRepaired; }
		// Refresh runs only when the value changes, but the repaired events fire on every true
		// assignment, including a saved true restored by Deserialize.
		protected set
		{
			bool oldRepaired = isRepaired;
			isRepaired = value;

			if (oldRepaired != value)
				Refresh();

			if (value)
			{
				if (OnRepaired != null)
					OnRepaired(this);

				if (OnEntityRepaired != null)
					OnEntityRepaired(this);
			}
		}
	}

	protected Mimenia.SDK.Entities.ComponentMapObjectData Map;

	public event Action<bool> OnConfirm;
	public virtual event Action OnFinalClick;
	public event Action<EntityDatabase.IUnlockable> OnRepaired;
	public event Action OnBoxOpen;

	protected bool isRepaired;
	protected Area Area;
	protected Mimenia.SDK.Entities.ComponentJobQueueData Job;
	private bool UseTent = true;
	private bool isTentOpenening = false;

	public bool IsRepairing
	{
		// True while the queue holds a job or an uncollected drop and the entity is not yet
		// repaired.
		get { return Job != null && (Job.GotJob() || Job.GotDrop()) && !IsRepaired; }
	}

	/// <summary>
	/// Returns false when already repaired, mid-repair or without a recipe. An unforced call first
	/// tries to take the components; if that fails, it hands them to Payment with a callback that
	/// retries forced, and returns false.
	/// </summary>
	public bool TryRepair(bool _forced = false)
	{
		if (isRepaired || IsRepairing || RepairInfo == null)
			return false;

		if (!_forced && !Player.Items.RemoveItems(RepairInfo.Components, ViewGameObject, StatisticTag.REPAIR))
		{
			Payment.Pay(RepairInfo.Components, StatisticTag.REPAIR, () => { TryRepair(true); }, null, ViewGameObject);
			return false;
		}

		// A timed recipe becomes a job, and the view is rebuilt so ViewObjectInstantiate can swap
		// in the tent. A recipe with no time grants the item and marks the entity repaired at
		// once.
		if (RepairInfo.Time > 0)
		{
			Job.AddJob(RepairInfo);
			if (ViewObject != null)
			{
				ViewObjectDestroy();
				ViewObjectCreate();
				
				if (OnConfirm != null)
					OnConfirm(true);
			}
		}
		else
		{
			Player.Items.AddItem(RepairInfo.Item, ViewGameObject, StatisticTag.REPAIR, ProcessMethod.Instant);
			IsRepaired = true;
		}

		return true;
	}

	protected override void Init()
	{
		base.Init();
		// The click handler below captures this pack to read its finalize price.
		var entryBuild = EntityData.GetPack(Player);
		map = GetData<ComponentMapObjectData>();
		anim = GetData<ComponentAnimatorData>();

		map.IsDraggable = false;

		// Both handlers detach themselves later; see EntityHouse_OnConfirm and
		// EntityHouse_OnRepaired.
		OnRepaired += EntityHouse_OnRepaired;
		OnConfirm += EntityHouse_OnConfirm;

		Player.OnLevelUp += Player_OnLevelUp;

		Job = GetData<ComponentJobQueueData>();
		if (Job != null)
		{
			// When production finishes, the tent's ribbon is shown if the view has a
			// TentGenerator.
			Job.OnProduceFinish += (_data, _job) =>
			{
				if (ViewObject != null)
				{
					var tent = ViewObject.GetComponent<TentGenerator>();
					if (tent != null)
						tent.RibbonVisible = true;
				}
			};

			// Prefers the recipe keyed by the experience item id, otherwise falls back to the
			// first in the recipe list.
			RepairInfo = (Job.Settings.GetRecipe(ItemDatabase.instance.expId)) ?? Job.Settings.RecipeList.First(null);
		}

		Map = GetData<ComponentMapObjectData>();
		if (Map != null)
		{
			// A tent is used only when the tent height is above 0.01.
			UseTent = Map.Settings.TentHeight > 0.01f;
			Map.IsClickableSet(this, true, 2);
			// Branches are checked in order: not current or no recipe, repair in progress, already
			// repaired, locked area, then the level check and payment.
			Map.OnSelectFirst += _b =>
			{
				if (!_b || RepairInfo == null)
				{
					return true;
				}

				if (IsRepairing)
				{
					// With a drop ready and a finalize price, the player confirms through a dialog
					// (coins only) or a need-item window before CompleteRepairing. With no price
					// it completes at once, and with no drop yet the progress window opens.
					if (Job.GotDrop())
						if (entryBuild != null && entryBuild.FinalizePrice.CountSafe() > 0 && !isTentOpenening)
						{
							if (entryBuild.FinalizePrice.Count == 1 && entryBuild.FinalizePrice[0].id == Player.Items.Coins.id)
								UIDialog.Show(Extensions.Localize("build_title"),
									Extensions.Localize("build_text"), entryBuild.FinalizePrice, true, new UIDialog.ButtonInfo(Extensions.Localize("ok"), CompleteRepairing));
							else
								WindowBase.Open<UIDefaultNeedItem>()
									.Set(entryBuild.FinalizePrice, CompleteRepairing, title: "build_title",
										description: "build_text", statistic: StatisticTag.COMPLETE, view: ViewGameObject);
						}
						else
							CompleteRepairing();
					else
						WindowBase.Open<UIProgressInterface>(this);
					return true;
				}

				if (isRepaired)
					return false;
				
				// The required level is the higher of the recipe and area levels; for example,
				// recipe level 3 in a level 5 area needs level 5.
				int lvl = RepairInfo.Level;
				Area = AreaManager.FindArea(ViewObjectPosition);
				if (Area != null)
				{
					lvl = Mathf.Max(Area.Level, lvl);
					// A locked but clickable area is activated and selected instead of starting
					// the repair, with a level hint if the player is below the level.
					if (!Area.Unlocked && Area.IsClickable)
					{
						AreaManager.instance.Activate(Area.Index);
						Mimenia.SDK.GUI.GUIManager.Instance.OnAreaSelect(Area);
						
						if (Player.level < lvl)
							SoaringText.instance.Init(lvl, 1f);
						
						return true;
					}
				}

				// A coins-only price goes through a dialog that calls TryRepair(false), so the
				// coins are removed there. Other prices use the need-item window, whose callback
				// repairs forced.
				if (Player.level < lvl)
					SoaringText.instance.Init(lvl, 1f);
				else if (RepairInfo.Components.Count == 1 && RepairInfo.Components[0].id == Player.Items.Coins.id)
					UIDialog.Show(Extensions.Localize("build_title"), Extensions.Localize("build_text"), RepairInfo.Components, true,
						new UIDialog.ButtonInfo(Extensions.Localize("ok"), () => { TryRepair(false); }));
				else
					WindowBase.Open<UIDefaultNeedItem>()
						.Set(RepairInfo.Components, () => { TryRepair(true); }, title: "build_title",
							description: "build_text", statistic: StatisticTag.REPAIR, view: ViewGameObject);
				return true;
			};
		}
	}

	private void CompleteRepairing()
	{
		// With a tent, the map object is made unclickable until Build calls IsClickableReset.
		if (UseTent)
			Map.IsClickableSet(this, false, 200);
		// All drops are claimed before the entity is marked repaired.
		Job.ClaimDropAll(true, null);
		IsRepaired = true;
		Extensions.Execute(OnFinalClick);
	}

	private void Refresh()
	{
		if (ViewObject == null)
			return;

		EntityModeSwitcher switcher = ViewObject.GetComponent<EntityModeSwitcher>();
		if (switcher != null)
		{
			// Mode 2 while repairing, 1 when repaired, 0 when broken.
			switcher.Mode = IsRepairing ? 2 : isRepaired ? 1 : 0;
		}
	}

	protected override GameObject ViewObjectInstantiate(EntityData _entity)
	{
		// During a tent repair the builder's tent entry is created in place of the entity's own
		// view.
		return base.ViewObjectInstantiate(IsRepairing && UseTent ? EntityBuilder.DatabaseEntry : _entity);
	}

	protected override void OnViewEnable()
	{
		// Outside a tent repair only the mode switcher is set. During one, the tent is sized to
		// the map footprint and shows its ribbon only once no job is left.
		if (!IsRepairing || !UseTent)
			Refresh();
		else
		{
			TentGenerator gen = ViewObject.GetComponent<TentGenerator>();
			if (gen != null)
			{
				gen.Size = Map.Settings.WorldSize;
				gen.RibbonVisible = !Job.GotJob();
			}
		}
		RefreshView();
		base.OnViewEnable();
	}

	public override void Deserialize(JsonObject _data)
	{
		base.Deserialize(_data);
		// Goes through the setter, so loading a saved true also raises the repaired events.
		IsRepaired = _data.Get("r", false);
	}

	public override JsonObject Serialize()
	{
		// An untouched entity within about 0.22 units of its default position (squared distance
		// under 0.05) is not saved at all.
		if (!isRepaired && !IsRepairing)
		{
			Vector3? pos = EntitiesController.GetDefaultPosition(ID);
			if (pos != null && (pos.Value - ViewObjectPosition).sqrMagnitude < 0.05f)
				return null;
		}
		JsonObject info = base.Serialize();
		if (isRepaired)
			info["r"] = true;
		return info;
	}

	public void Build()
	{
		if (!UseTent)
		{
			Refresh();
		}
		else
		{
			// ViewObject is cleared before rebuilding. Once repaired, IsRepairing is false, so the
			// entity's own view replaces the tent.
			ViewObject = null;
			ViewObjectCreate();
		}

		Map.IsClickableReset(this);

		if (OnBoxOpen != null)
			OnBoxOpen();
	}

	public int GetUnlockLevel()
	{
		if (Area == null)
			return RepairInfo != null ? RepairInfo.Level : 1;

		if (RepairInfo == null)
			return Area.Level;

		return Mathf.Max(Area.Level, RepairInfo.Level);
	}

	private void Player_OnLevelUp(Player player)
	{
		RefreshView();
	}

	private void RefreshView()
	{
		// Only unrepaired, idle entities are faded to 60% opacity. They show ready or off
		// depending on whether the player meets the recipe level.
		if (!isRepaired && !IsRepairing)
		{
			SetVisibility(0.6f);
			anim.SwitchToState(RepairInfo != null && RepairInfo.Level <= Player.level ? "ready" : "off");
		}
	}

	private void EntityHouse_OnConfirm(bool obj)
	{
		SetVisibility(1);
		anim.SwitchToState("on");
		// Detaches after the first confirm, so the fade-in runs once.
		OnConfirm -= EntityHouse_OnConfirm;
	}

	private void EntityHouse_OnRepaired(EntityDatabase.IUnlockable _unlockable)
	{
		// Stays subscribed until it sees the entity repaired, then detaches.
		if (isRepaired)
			OnRepaired -= EntityHouse_OnRepaired;
	}

	public override void Destroy(bool _isClearing = false, bool _removeViewObject = true)
	{
		base.Destroy(_isClearing, _removeViewObject);
		OnRepaired -= EntityHouse_OnRepaired;
		OnConfirm -= EntityHouse_OnConfirm;
		Player.OnLevelUp -= Player_OnLevelUp;
	}

	private void SetVisibility(float opacity)
	{
		if (ViewObject == null)
			return;

		SpriteRenderer[] sprites = ViewObject.GetComponentsInChildren<SpriteRenderer>();
		foreach (var sprite in sprites)
		{
			// Each child sprite's colour becomes white with the given alpha, which drops any tint.
			sprite.color = new Color(1, 1, 1, opacity);
		}
	}
}
