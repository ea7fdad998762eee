/*
 * An animal unit that belongs to a yard, turns job-queue events into animator parameters and
 * movement, and can pass clicks on itself to its yard. Init routes production begin and finish
 * through OnStateChanged, and routes drop claims to a collect animation. A second select plays a
 * one-shot click animation coroutine. On Start, an animal without a yard joins the nearest yard of
 * its type, preferring yards with free slots. OnStateChanged drives the unit per state: static
 * stops it, produce walks the yard path, and idle or none picks the hungry or ready pose and a
 * yard position.
 */
using System.Collections;
using System.Collections.Generic;
using Mimenia.SDK;
using Mimenia.SDK.Entities;
using UnityEngine;

[RequireComponent(typeof(ComponentJobQueue),typeof(ComponentAnimator),typeof(ComponentMapObject))]
public class EntityAnimal : EntityBase {
    public bool PassAllClicksToYard;

    private EntityYard yard;

    /// <summary>
    /// Parameter hashes are computed once and shared by all instances, so animator calls avoid
    /// string lookups.
    /// </summary>
    private static int IsHungry = Animator.StringToHash("IsHungry");
    private static int IsReady = Animator.StringToHash("IsReady");
    private static int Collect = Animator.StringToHash("Collect");
    private static int Click = Animator.StringToHash("Click");

    public EntityYard Yard {
        get {
            return yard;
        }
        set {
            yard = value;
            // Running the state handler on assignment re-poses and repositions the animal for its
            // new yard.
            OnStateChanged(CurrentEntityState);
        }
    }

    private YardUnit _unit;

    public YardUnit unit
    {
        get { return _unit; }
        private set { _unit = value; }
    }

    // позиция при state == IDLE
    public UnitPathPosition idlePosition { get; set; }

    private ComponentJobQueueData jobs;
    private ComponentAnimatorData anims;

    private Coroutine animRoutine;

    protected override void Init() {
        base.Init();

        jobs = GetData<ComponentJobQueueData>();
        anims = GetData<ComponentAnimatorData>();

        jobs.OnProduceBegin += (_data, _job) => { OnStateChanged(EntityState.PRODUCE); };

        jobs.OnProduceFinish += (_data, _job) => { OnStateChanged(EntityState.IDLE); };

        // Claiming the drop plays the collect animation and sets the animal hungry, because it no
        // longer holds a drop.
        jobs.OnDropClaimed += (_data, _job) => {
                                  anims.SetBool(IsHungry, true);
                                  anims.SetBool(IsReady, false);
                                  anims.SetTrigger(Collect);
                              };

        ComponentMapObjectData map = GetData<ComponentMapObjectData>();
        map.OnSelectSecond += b =>
                              {
                                  // Only one click animation runs at a time, and second selects
                                  // are ignored while it plays.
                                  if (animRoutine == null) animRoutine = unit.StartCoroutine(clickAnim());
                              };
        map.IsDynamic = true;
    }


    IEnumerator clickAnim() {
        unit.StopWalking();

        anims.SetTrigger(Click);

        // Waits one frame so the animator is in the clicked animation before its length is read.
        yield return null;

        // wait for animation length
        yield return new WaitForSeconds(unit.appearance.CurrentAnimationTime());
        
        // The handle is cleared before the state is reassigned, so any state handling that the
        // assignment triggers will not try to stop this finishing coroutine.
        animRoutine = null;

        CurrentEntityState = CurrentEntityState;
    }

    public override void Start() {
        base.Start();
        // Only animals without a yard search for one.
        if (Yard == null) {
            EntityYard yard = FindYard();
            if (yard != null) yard.UnitAdd(this, true);
        }
    }

    private EntityYard FindYard() {
        // First picks yards of this animal's type that are below their unit limit. If there are
        // none, it falls back to all yards of the type, even full ones, so the result is null only
        // when no yard of the type exists.
        List<EntityYard> choosingYards = Controller.GetEntities<EntityYard>().FindAll(delegate (EntityYard t) {
                                                     return (t.UnitType == EntityData &&
                                                             (t.Units.Count < t.MaxUnits));
                                                 });
        if (choosingYards.Count == 0) {
            choosingYards = Controller.GetEntities<EntityYard>().FindAll(delegate (EntityYard t) {
                                                                                       return t.UnitType == EntityData;
                                                                                   });
        }
        // Keeps the smallest squared distance, which orders yards the same as true distance
        // without a square root: distances 3 and 4 compare as 9 and 16.
        float minsqrmagni = float.MaxValue;
        EntityYard choosenYard = null;
        foreach (EntityYard yard in choosingYards) {
            float sqrMagnitude = (yard.ViewObjectWorldPosition - ViewObjectWorldPosition).sqrMagnitude;
            if (sqrMagnitude < minsqrmagni) {
                choosenYard = yard;
                minsqrmagni = sqrMagnitude;
            }
        }
        return choosenYard;
    }

    /// <summary>
    /// Static variant for a position, searching the current player's entities. Unlike the instance
    /// method, it returns null when every matching yard is full.
    /// </summary>
    public static EntityYard FindYard(EntityData entityData, Vector3 worldPosition) {
        List<EntityYard> choosingYards = Player.Current.Entities.GetEntities<EntityYard>().FindAll(delegate (EntityYard t) {
                                                     return (t.UnitType == entityData &&
                                                             (t.Units.Count < t.MaxUnits));
                                                 });
        if (choosingYards.Count == 0) return null;

        float minsqrmagni = float.MaxValue;
        EntityYard choosenYard = null;
        foreach (EntityYard yard in choosingYards) {
            float sqrMagnitude = (yard.ViewObjectWorldPosition - worldPosition).sqrMagnitude;
            if (sqrMagnitude < minsqrmagni) {
                choosenYard = yard;
                minsqrmagni = sqrMagnitude;
            }
        }
        return choosenYard;
    }

    protected override EntityState OnStateChanged(EntityState _newState) {
        // Without a view there is no unit or animator to drive, so the state is accepted
        // unchanged.
        if (ViewObject == null) {
            return _newState;
        }

        // A running click animation is cancelled so it cannot override the new state's pose.
        if (animRoutine != null) {
            unit.StopCoroutine(animRoutine);
            animRoutine = null;
        }

        switch (_newState) {
            case EntityState.STATIC:
                unit.StopWalking();
                anims.SetBool(IsHungry, false);
                anims.SetBool(IsReady, false);

                break;
            case EntityState.PRODUCE:
                // если в idle передвигались по ямке, то отменяем позицию
                if (idlePosition != null) {
                    // Frees the idle spot for other animals.
                    idlePosition.IsOccupied = false;
                    idlePosition = null;
                }

                anims.SetBool(IsHungry, false);
                anims.SetBool(IsReady, false);

                // если есть ямка - едим в ямке
                if (Yard != null && Yard.GetPath() != null) {
                    // The walking area is the yard size minus 0.25 on each axis, so a 3 by 2 yard
                    // gives 2.75 by 1.75.
                    unit.Set(Vector3.zero, Yard.YardSize.x - 0.25f, Yard.YardSize.y - 0.25f);
                    unit.MoveAround(Yard.GetPath());
                }

                // если нет ямки, то просто сидим

                break;
            case EntityState.NONE:
            case EntityState.IDLE:
                unit.StopWalking();
                // Ready pose while the job queue holds an uncollected drop, hungry pose otherwise.
                if (jobs.GotDrop()) {
                    anims.SetBool(IsHungry, false);
                    anims.SetBool(IsReady, true);
                } else {
                    anims.SetBool(IsHungry, true);
                    anims.SetBool(IsReady, false);
                }

                // если есть ямка - ходим в ней в позиции, прикрепленной к ямке

                if (Yard != null && Yard.PathData != null && Yard.PathData.DefaultPositions != null)
                    if (Yard.PathData.DefaultPositions.Count != 0) {
                        // если в продукции были заняты позиции
                        if (idlePosition != null) {
                            // Any previously held spot is released before the yard supplies the
                            // position the animal is placed at.
                            idlePosition.IsOccupied = false;
                            idlePosition = null;
                        }

                        ViewObjectWorldPosition = Yard.GetYardPosition(this);
                    }

                // The integer Random.Range excludes its upper bound, so the trigger is Idle1,
                // Idle2 or Idle3.
                anims.SetTrigger("Idle" + UnityEngine.Random.Range(1, 4));

                break;
        }
        return _newState;
    }

    protected override GameObject ViewObjectInstantiate(EntityData _entity) {
        var view = GameObject.Instantiate(_entity.prefab);
        // Reuses a YardUnit on the prefab or adds one, initialises it, and returns its object as
        // the view.
        unit = view.GetComponent<YardUnit>() ?? view.gameObject.AddComponent<YardUnit>();
        unit.InitManual();
        return unit.gameObject;
    }

    protected override void OnViewEnable() {
        base.OnViewEnable();
        // Click rerouting is registered only while the view is enabled.
        GameCamera.OnClickEntity += PassToYard;
    }

    protected override void OnViewDisable() {
        base.OnViewDisable();
        GameCamera.OnClickEntity -= PassToYard;
        // Unity stops coroutines of a deactivated object, so the handle is cleared to allow a new
        // click animation later.
        animRoutine = null;
    }

    protected virtual Transform PassToYard(Transform _transform, bool _isLongPress) {
        // Short clicks pass through unchanged unless PassAllClicksToYard is set. Clicks on other
        // objects are always returned untouched, and an animal without a yard keeps the click.
        if (!_isLongPress && !PassAllClicksToYard) return _transform;
        if (_transform != ViewObjectTransform) return _transform;
        return Yard != null ? Yard.ViewObjectTransform : _transform;
    }
}
