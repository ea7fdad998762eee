/*
 * Drives a griffon vehicle that flies a path, animates its body and wings, fades its shadows with
 * height, and plays reward and cargo effects for the board entity that owns it. In Start, the
 * owner is found through the parent EntityView and three of its events are hooked. Before a reward
 * is collected, the player's item effects are held back. After collection, the held effects are
 * re-aimed at the bag and released after a delay. When a quest completes, each task's item icon is
 * shown briefly as loaded cargo. Idle animation depends on whether the owner has pending rewards;
 * with no owner, the griffon simply idles.
 */
using System.Collections;
using System.Collections.Generic;
using Mimenia.SDK.Entities;
using Mimenia.SDK.Items;
using Mimenia.SDK.Quests;
using UnityEngine;
using UnityEngine.EventSystems;

public class Grifon : Vehicle, IClickable
{
    [SerializeField] private Animator animator;
    [SerializeField] private Animator[] wingAnimators;
    [SerializeField] private GameObject bag;
    
    private EntityBoard owner;
    [SerializeField] private SpriteRenderer[] shadows;
    private Transform[] shadowTran;
    /// <summary>
    /// Each shadow's world y at Awake, used as its ground level for fading.
    /// </summary>
    private float[] shadowGroundY;

    [SerializeField] private GameObject readyEffect;
    [SerializeField] private LoadedItem loadedItemPrefab;
    private float speedSaved;

    private static Easing.EaseFunction cpw;
    private Coroutine wingsRoutine;
    

    protected override void Awake()
    {
        // Filled before base.Awake so the arrays already exist if the base class triggers movement
        // callbacks.
        shadowTran = new Transform[shadows.Length];
        shadowGroundY = new float[shadows.Length];
        for (var i = shadows.Length - 1; i >= 0; i--)
        {
            shadowTran[i] = shadows[i].transform;
            shadowGroundY[i] = shadowTran[i].position.y;
        }

        base.Awake();
    }

    protected override void Start()
    {
        base.Start();

        // Owner stays null when there is no parent view or its entity is not an EntityBoard; in
        // that case no events are hooked.
        var parent = GetComponentInParent<EntityView>();
        if (parent != null)
            owner = parent.Entity as EntityBoard;

        if (owner != null)
        {
            owner.OnBeforeCollectReward += DoBeforeCollect;
            owner.OnCollectReward += OnCollected;
            owner.OnQuestComplete += OnRemovedItems;
        }

        SetStayAnim();
    }

    private void OnDestroy()
    {
        if (owner != null)
        {
            owner.OnBeforeCollectReward -= DoBeforeCollect;
            
            owner.OnCollectReward -= OnCollected;
            owner.OnQuestComplete -= OnRemovedItems;
        }
    }

    protected override void Set(Transform[] path)
    {
        PathEasing = Easing.easeInOutSine;
        base.Set(path);
    }

    protected override bool UseOrientPath()
    {
        return false;
    }

    void DoBeforeCollect()
    {
        owner.Player.Items.EffectDelayBegin();
    }
    
    private void OnRemovedItems(EntityBoard entityBoard, QuestInfo quest)
    {
        StartCoroutine(RemoveRoutine(quest.tasks));
    }

    /// <summary>
    /// Waits 1 s, then spawns one icon per task under the Billboard child, 0.5 s apart, and removes
    /// them all together; with 3 tasks they are destroyed 2.5 s after the start.
    /// </summary>
    private IEnumerator RemoveRoutine(List<QuestTask> tasks)
    {
        yield return new WaitForSeconds(1f);
        AudioController.Play("whistle");
        var loadedItems = new List<LoadedItem>();

        foreach (var questTask in tasks)
        {
            var loadedItem = Instantiate(loadedItemPrefab, GetComponentInChildren<Billboard>().transform);
            loadedItems.Add(loadedItem);

            loadedItem.Init(questTask.Item.Data.icon);
            yield return new WaitForSeconds(0.5f);
        }

        loadedItems.ForEach(i => Destroy(i.gameObject));
    }

    private void OnCollected(bool _isCollected)
    {
        // The delay opened in DoBeforeCollect is closed even when nothing was collected; the
        // effects only play in the collected case.
        var effect = owner.Player.Items.EffectDelayEnd();

        if (_isCollected)
        {
            StartCoroutine(PlayCollectRoutine(effect));
        }

        readyEffect.SetActive(false);
    }

    private IEnumerator PlayCollectRoutine(PlayerItems.EffectStack _effect)
    {
        animator.CrossFadeInFixedTime("give_reward", 0.2f);

        // Redirects every held item effect to originate from the bag.
        foreach (var onItemUpdateStack in _effect.Stack)
        {
            onItemUpdateStack.Object = bag;
        }

        yield return new WaitForSeconds(2f);

        owner.Player.Items.EffectDelayExecute(_effect);

        yield return new WaitForSeconds(2f);

        SetStayAnim();
    }
    
    private void SetStayAnim()
    {
        // Without an owner, the idle wing loop is started but not stored in wingsRoutine.
        if (owner == null)
        {
            StartCoroutine(StayWingsRoutine());
            animator.CrossFadeInFixedTime("wait1", 0.2f);
            readyEffect.SetActive(false);
            foreach (var wingAnimator in wingAnimators)
            {
                wingAnimator.CrossFade("FlyingSlow", 0f);
            }
        }
        else if (owner.Rewards.Count > 0)
        {
            // Pending rewards switch to the box pose, stop the idle wing loop, use steady flying
            // wings, and show the ready effect.
            animator.CrossFadeInFixedTime("stay_box", 0.2f);
            this.StopCoroutine(ref wingsRoutine);

            foreach (var wingAnimator in wingAnimators)
            {
                wingAnimator.CrossFade("Flying", 0f);
            }

            readyEffect.SetActive(true);
        }
        else
        {
            animator.CrossFadeInFixedTime("wait1", 0.2f);

            foreach (var wingAnimator in wingAnimators)
            {
                wingAnimator.CrossFade("FlyingSlow", 0f);
            }
            this.StartCoroutine(StayWingsRoutine(), ref wingsRoutine);

            readyEffect.SetActive(false);
        }
    }
    
    private IEnumerator StayWingsRoutine()
    {
        while (available)
        {
            string[] idleAnimations = {"staticOpen", "FlyingSlow"};
            var index = Random.Range(0, idleAnimations.Length);

            foreach (var wingAnimator in wingAnimators)
            {
                wingAnimator.Play(idleAnimations[index]);
            }
            
            yield return null;
            var info = wingAnimators[0].GetCurrentAnimatorStateInfo(0);
            // The "staticOpen" pose is held 2 s; otherwise the wait is the rest of the current
            // clip, e.g. length 1.5 and normalizedTime 0.2 give 1.2 s. The preceding frame yield
            // lets Play take effect before the state is read.
            var waitTime =  index == 0 ? 2 : info.length * (1f - info.normalizedTime);
            yield return new WaitForSeconds(waitTime);
        }
    }

    protected override void PathDone()
    {
        // IsGoingBack is captured before base.PathDone so the second puff follows the value at
        // arrival.
        var cargo = IsGoingBack;
        if (IsGoingBack)
        {
            PlayPuff(transform.position, "Puff");
            animator.Play("go_box");
        }
        else
        {
            AudioController.Play("griffon");
            SetStayAnim();
        }

        base.PathDone();
        if (cargo)
        {
            PlayPuff(transform.position, "Puff");
        }
    }

    protected override void OnMove(Transform _trans, Vector3 _positionPrevious, Vector3 _positionCurrent, Quaternion _nodeRotation)
    {
        base.OnMove(_trans, _positionPrevious, _positionCurrent, _nodeRotation);


        for (var i = shadows.Length - 1; i >= 0; i--)
        {
            // Alpha falls by 0.25 per unit of height: 2 units above ground gives alpha 0.5, and 4
            // or more hides the shadow.
            var height = Mathf.Clamp01((_positionCurrent.y - shadowGroundY[i]) * 0.25f);
            shadows[i].color = new Color(1f, 1f, 1f, 1f - height);
        }

        // Squared horizontal step per second, smoothed with a 5% lerp each move.
        var magnitude = (_positionCurrent - _positionPrevious).SetY(0).sqrMagnitude / Time.deltaTime;
        speedSaved = Mathf.Lerp(speedSaved, magnitude, 0.05f);


        animator.CrossFade(IsGoingBack ? "go_bag" : "go_box", 0f);
    }

    protected override IEnumerator StartPathPrepareRoutine(Transform[] _path)
    {
        // On the return leg the griffon plays "take_order" to its end before switching to
        // "go_bag", and the wing sound starts at once. Outbound, the wing sound starts after 4 s.
        if (IsGoingBack)
        {
            AudioController.Play("griffon");
            foreach (var wingAnimator in wingAnimators)
            {
                wingAnimator.CrossFade("Flying", 0f);
            }
            animator.Play("take_order");
            yield return null;
            var info = animator.GetCurrentAnimatorStateInfo(0);
            yield return new WaitForSeconds(info.length * (1f - info.normalizedTime));
            animator.CrossFade("go_bag", 0.2f);
            StartCoroutine(PlayWingSound());
        }
        else
        {
            StartCoroutine(PlayWingSound(4));
            animator.Play("go_box");
            yield return null;
        }
    }

    private IEnumerator PlayWingSound(int delayBeforeStart = 0)
    {
        // The wing sound plays for 4 s after the optional delay.
        yield return new WaitForSeconds(delayBeforeStart);
        AudioController.Play("wings");
        yield return new WaitForSeconds(4f);
        AudioController.Stop("wings");
    }

    public void OnTap()
    {
        if (owner != null)
        {
            owner.GetData<ComponentMapObjectData>().OnObjectSelect();
        }
    }
}
