/*
 * Models a map entity that starts broken and is repaired by paying the recipe held in RepairInfo.
 * TryRepair either grants the recipe item at once when its time is zero or queues it as a job;
 * while that job runs, the view can be rebuilt as a tent when the map settings give a tent height.
 * Clicks arrive through the OnSelectFirst handler set up in Init. That handler checks level and
 * area locks, asks for payment, shows progress, or finishes with CompleteRepairing once the job
 * has a drop. The repaired flag is saved as "r" and drives the view mode set by Refresh.
 */
using Mimenia.SDK;
using Mimenia.SDK.Entities;
using Mimenia.SDK.GUI;
using Mimenia.SDK.Items;
using Mimenia.SDK.Plugins;
using System;
using UnityEngine;
using UnityEngine.Events;
using Entities = Mimenia.SDK.Entities;

public class EntityRepairableProducer : EntityProducer, TentGenerator.ITent, EntityDatabase.IUnlockable
{
    bool isTentOpenening;

    public event Action<bool> OnConfirm;
    public virtual event Action OnFinalClick;

    public static event Action<EntityBase> OnEntityRepaired;

    protected bool isRepaired;
    public event Action<EntityDatabase.IUnlockable> OnRepaired;

    public event Action OnBoxOpen;

    public bool IsRepaired {
        get { return isRepaired; }
        protected set {
            // Refresh runs only when the value changes, but OnRepaired and OnEntityRepaired fire
            // on every assignment of true, including the one Deserialize makes when loading a
            // repaired entity.
            var oldRepaired = isRepaired;
            isRepaired = value;
            if (oldRepaired != value) Refresh();
            if (value)
            {
                OnRepaired.Execute(this);
                OnEntityRepaired.Execute(this);
            }
        }
    }
    public ItemCraftData RepairInfo { get; protected set; }

    public bool IsRepairing
    {
        // True while the repair job runs or its drop waits to be claimed, and never once the
        // entity is repaired.
        get { return Job != null && (Job.GotJob() || Job.GotDrop()) && !IsRepaired; }
    }

    protected Area Area;

    protected ComponentJobQueueData Job;
    protected ComponentMapObjectData Map;

    public bool TryRepair(bool _forced = false)
    {
        // Refuses when already repaired, already in progress, or when no recipe was found.
        if (isRepaired || IsRepairing || RepairInfo == null) return false;

        // Unforced calls take the components here. If that fails, Payment is asked to cover them,
        // and its accept callback retries with forced true, which skips this removal. This call
        // still returns false even when that payment later succeeds.
        if (!_forced && !Player.Items.RemoveItems(RepairInfo.Components, ViewGameObject, StatisticTag.REPAIR))
        {
            Payment.Pay(RepairInfo.Components, StatisticTag.REPAIR, () =>
            {
                TryRepair(true);
            }, null, ViewGameObject);

            return false;
        }

        // A zero-time recipe completes at once. Otherwise the job is queued and the view is
        // destroyed and recreated, so ViewObjectInstantiate now sees IsRepairing and can pick the
        // tent.
        if (RepairInfo.Time > 0)
        {
            Job.AddJob(RepairInfo);

            if (ViewObject != null)
            {
                ViewObjectDestroy();
                ViewObjectCreate();
                OnConfirm.Execute(true);
            }
        }
        else
        {
            Player.Items.AddItem(RepairInfo.Item, ViewGameObject, StatisticTag.REPAIR, ProcessMethod.ForcedAdd);
            IsRepaired = true;
        }
        return true;
    }

    private bool UseTent = true;
    protected override void Init()
    {
        base.Init();
        // Fetched once here; the click handler below reads its FinalizePrice when a drop is ready.
        var pack = EntityData.GetPack(Player);

        Job = GetData<Entities.ComponentJobQueueData>();
        if (Job != null)
        {
            Job.OnProduceFinish += delegate(ComponentJobQueueData _data, EntityJob _job)
            {
                if (ViewObject != null)
                {
                    var tent = ViewObject.GetComponent<TentGenerator>();
                    if (tent != null) tent.RibbonVisible = true;
                }
            };
            // Prefers the recipe for ItemDatabase's expId and falls back to the first recipe in
            // the list.
            RepairInfo = Job.Settings.GetRecipe(ItemDatabase.instance.expId) ??
                Job.Settings.RecipeList.First(null);
        }

        Map = GetData<Entities.ComponentMapObjectData>();
        if (Map != null)
        {
            // Heights up to 0.01 count as no tent, and CompleteRepairing then builds directly.
            UseTent = Map.Settings.TentHeight > 0.01f;
            Map.IsClickableSet(this, true);
            Map.OnSelectFirst += delegate(bool _b)
            {
                // A deselection, or a missing recipe, returns true and does nothing else.
                if (!_b || RepairInfo == null) return true;

                if (IsRepairing)
                {
                    if (Job.GotDrop())
                    {

                        // A waiting drop with a finalize price opens a confirmation dialog when
                        // the only cost is coins, or the need-item window otherwise. Once
                        // isTentOpenening is set, or when there is no price, the repair completes
                        // directly.
                        if (pack != null && pack.FinalizePrice.CountSafe() > 0 && !isTentOpenening)
                        {
                            if (pack.FinalizePrice.Count == 1 && pack.FinalizePrice[0].id == Player.Items.Coins.id)
                            {
                                UIDialog.Show("build_title".Localize(), "build_text".Localize(), pack.FinalizePrice, true, new UIDialog.ButtonInfo("ok".Localize(), CompleteRepairing, UIDialog.ButtonType.Default));
                            }
                            else
                            {
                                WindowBase.Open<UIDefaultNeedItem>().Set(pack.FinalizePrice, CompleteRepairing, null, "build_title", "build_text", StatisticTag.COMPLETE, ViewGameObject);
                            }
                        }
                        else
                        {
                            CompleteRepairing();
                        }

                    }
                    else
                    {
                        // While the job still runs, a click only opens the progress window.
                        WindowBase.Open<UIProgressInterface>(this);
                    }
                    return true;
                }
                else if (isRepaired)
                {
                    // The only false result, for an entity that is already repaired.
                    return false;
                }

                // The lock level is the higher of recipe and area level; for example, recipe level
                // 3 in an area of level 5 needs level 5. Area is stored here and later read by
                // GetUnlockLevel.
                int lev = RepairInfo.Level;

                Area = AreaManager.FindArea(ViewObjectPosition);

                if (Area != null)
                {
                    lev = Mathf.Max(Area.Level, lev);

                    // A locked but clickable area is activated and selected instead of starting
                    // the repair.
                    if (!Area.Unlocked && Area.IsClickable)
                    {
                        AreaManager.instance.Activate(Area.Index);
                        GUIManager.Instance.OnAreaSelect(Area);

                        if (Player.level < lev) SoaringText.instance.Init(lev, 1);
                        return true;
                    }
                }

                if (Player.level < lev)
                {
                    SoaringText.instance.Init(lev, 1);
                }
                else if (RepairInfo.Components.Count == 1 && RepairInfo.Components[0].id == Player.Items.Coins.id)
                {
                    // A coins-only cost confirms through a dialog and calls TryRepair unforced, so
                    // the coins are removed there or sent to Payment. Other costs use the
                    // need-item window, whose callback passes forced true.
                    UIDialog.Show("build_title".Localize(), "build_text".Localize(), RepairInfo.Components, true, new UIDialog.ButtonInfo("ok".Localize(), () => { TryRepair(false); }, UIDialog.ButtonType.Default));
                }
                else
                {
                    WindowBase.Open<UIDefaultNeedItem>().Set(RepairInfo.Components, () => {TryRepair(true);}, null, "build_title", "build_text", StatisticTag.REPAIR, ViewGameObject);
                }

                return true;
            };
        }
    }

    void CompleteRepairing()
    {
        // Blocks clicks while finishing; Build lifts this through IsClickableReset.
        Map.IsClickableSet(this, false, 200);

        Job.ClaimDropAll();

        // Raises OnRepaired and OnEntityRepaired. The Refresh that follows sets view mode 1 even
        // if the flag was already true.
        IsRepaired = true;
        isTentOpenening = true;
        Refresh();

        OnFinalClick.Execute();
        // Build if no tent needed!
        if (!UseTent)
            Build();
    }

    private void Refresh()
    {
        if (ViewObject == null) return;
        var box = ViewObject.GetComponent<EntityModeSwitcher>();
        if (box != null)
        {
            // Mode 2 while repairing, 1 once repaired, 0 while broken.
            box.Mode = (IsRepairing ? 2 : isRepaired ? 1 : 0);
        }
    }

    protected override GameObject ViewObjectInstantiate(EntityData _entity)
    {
        // With a tent, a repair in progress shows EntityBuilder's database entry in place of the
        // entity's own view.
        return UseTent ? base.ViewObjectInstantiate(IsRepairing ? EntityBuilder.DatabaseEntry : _entity) : base.ViewObjectInstantiate(_entity);
    }

    protected override void OnViewEnable()
    {
        if (IsRepairing && UseTent)
        {
            var tent = ViewObject.GetComponent<TentGenerator>();
            if (tent != null)
            {
                tent.Size = Map.Settings.WorldSize;
                // The ribbon shows only when no job runs, that is, when the repair has a drop
                // ready. OnProduceFinish turns it on for a view that is already shown.
                tent.RibbonVisible = !Job.GotJob();
            }
        }
        else
        {
            Refresh();
        }

        base.OnViewEnable();
    }

    public override void Deserialize(JsonObject _data)
    {
        base.Deserialize(_data);
        IsRepaired = JSONHelper.Get<bool>(_data, "r", false);
    }

    public override JsonObject Serialize()
    {
        if (!isRepaired && !IsRepairing)
        {
            var defp = EntitiesController.GetDefaultPosition(ID);
            // An untouched entity within about 0.22 units of its default position (squared
            // distance under 0.05) saves nothing and returns null.
            if (defp.HasValue && (defp.Value - this.ViewObjectPosition).sqrMagnitude < 0.05f) return null;
        }
        var res = base.Serialize();
        if (isRepaired) res["r"] = true;
        return res;
    }

    public void Build()
    {
        if (!UseTent)
        {
            Refresh();
        }
        else
        {
            // With a tent, the reference is dropped and a new view is created. Since the entity is
            // now repaired, ViewObjectInstantiate uses the entity's own data.
            ViewObject = null;
            ViewObjectCreate();
        }
        Map.IsClickableReset(this);

        if (OnBoxOpen != null) OnBoxOpen();
    }

    public int GetUnlockLevel()
    {
        // Uses the higher of area and recipe level, and 1 when neither is known. Area is set only
        // after a click, so before that only the recipe level counts.
        if (Area == null) return RepairInfo != null ? RepairInfo.Level : 1;
        if (RepairInfo == null) return Area.Level;
        else return Mathf.Max(Area.Level, RepairInfo.Level);
    }
}
