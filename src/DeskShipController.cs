/*
 * Shows a port's cargo requests as crates beside a ship model and keeps them in step with the
 * port's events. Awake builds one crate per configured position. Init then binds the port and
 * subscribes Refresh, Load and HideBoxes to its ship and reward events, and OnDestroy removes the
 * same handlers. Refresh hands request i to crate i and hides the crates while an arrival time is
 * pending, and Load reveals them one by one. When a crate is paid, it reports back through
 * OnComplete, which completes the quest and tries to send the ship.
 */
using Mimenia.SDK.Entities;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Mimenia.SDK.Tools;
using Mimenia.SDK.Items;
using Mimenia.SDK.Plugins;
using Mimenia.SDK;

public class DeskShipController : MonoBehaviour, IEntityView
{
    public Text TimeText;
    EntityPort port;
    bool speedUp;

    public BoatBoxes BoxPrefab;
    [VectorPositioner]
    public Vector3[] BoxPositions;
    BoatBoxes[] boatBoxes;

    void Start()
    {
        speedUp = true;
    }

	void Update ()
    {
	}

    IEnumerator SetTime()
    {
        WaitForSeconds sec = new WaitForSeconds(1.0f);

        while(port.NextArriveTime > 0)
        {
            TimeText.text = Clocks.SecToTime(port.NextArriveTime - Clocks.time);
            yield return sec;
        }

        TimeText.text = string.Empty;
    }
    public void Init(EntityBase _base, EntityData _data)
    {
        // The cast yields null for any entity that is not an EntityPort; nothing is subscribed
        // then, and OnDestroy returns early for the same reason.
        port = _base as EntityPort;

        if (port == null)
            return;

        port.OnShipReturn += Refresh;
        port.OnShipReturn += Load;

        port.OnShipSend += HideBoxes;

        port.OnRewardTaken += Refresh;

        port.OnGotReward += Refresh;
        port.OnGotReward += Load;

        // This relies on Awake having already filled boatBoxes; crates read Owner in Init and
        // Load.
        foreach(var box in boatBoxes)
        {
            box.Owner = port;
            box.OnComplete += OnComplete;
        }

        Refresh();
    }

    void OnDestroy()
    {
        if (port == null)
            return;

        port.OnShipSend -= HideBoxes;

        port.OnShipReturn -= Refresh;
        port.OnShipReturn -= Load;

        port.OnRewardTaken -= Refresh;

        port.OnGotReward -= Refresh;
        port.OnGotReward -= Load;

        foreach (var box in boatBoxes)
        {
            box.OnComplete -= OnComplete;
        }
    }

    /// <summary>
    /// With NextArriveTime &gt; 0 the crates are first given their requests and then hidden, so
    /// they carry the right data when the ship returns.
    /// </summary>
    private void Refresh()
    {
        InitBoxes();

        if(port.NextArriveTime > 0)
        {
            HideBoxes();
        }
    }

    /// <summary>
    /// Hides every crate; Refresh calls it only while the ship is at sea.
    /// </summary>
    private void HideBoxes()
    {
        foreach (var box in boatBoxes)
        {
            box.Hide();
        }
    }

    /// <summary>
    /// The puff is spawned only if TrySendShip succeeds, and it is despawned back to the
    /// "particles" pool after 4 seconds.
    /// </summary>
    private void OnComplete(EntityPort.Request request)
    {
        Player.Current.Tasks.QuestComplete(request.BaseQuest);


        if (port.TrySendShip())
        {
            var pool = PoolManager.Pools["particles"];
            var puff = pool.Spawn("Puff");
            puff.transform.position = transform.position;

            foreach (var particle in puff.GetComponentsInChildren<ParticleSystem>(true))
                particle.Play();

            pool.Despawn(puff, 4.0f);
        }
    }
    /// <summary>
    /// The prefab itself fills the last slot and clones fill the rest. With 3 positions, i = 2
    /// takes BoxPrefab, and i = 1 and 0 get copies parented beside it. Deactivating the prefab
    /// first makes the copies start inactive.
    /// </summary>
    private void Awake()
    {
        BoxPrefab.gameObject.SetActive(false);
        BoatBoxes box = BoxPrefab;

        boatBoxes = new BoatBoxes[BoxPositions.Length];

        for (int i = BoxPositions.Length - 1; i >= 0; i--)
        {
            if (box == null)
            {
                var boxObject = Instantiate(BoxPrefab.gameObject);
                box = boxObject.GetComponent<BoatBoxes>();
                box.transform.SetParent(BoxPrefab.transform.parent, false);
            }

            // This sets a world position, not a local one.
            box.transform.position = BoxPositions[i];
            boatBoxes[i] = box;
            box.gameObject.SetActive(true);
            // A zero scale keeps each crate invisible until something scales it up.
            box.transform.localScale = Vector3.zero;
            box = null;
        }
    }

    /// <summary>
    /// Returns null when no crate holds the request.
    /// </summary>
    public BoatBoxes GetBox(EntityPort.Request request)
    {
        return boatBoxes.ToList().Find(x => x.TargetRequest == request);
    }
    /// <summary>
    /// Ports above the player's level stay unloaded; the coroutine handle is tracked in
    /// loadBoxesRoutine.
    /// </summary>
    void Load()
    {
        if (port.Level > Player.Current.level)
            return;

        this.StartCoroutine(LoadBoxes(), ref loadBoxesRoutine);
    }
    private Coroutine loadBoxesRoutine;
    IEnumerator LoadBoxes()
    {
        // Takes the smaller count: 5 requests and 3 crates load 3 crates over 1.5 seconds.
        int max = port.GetRequests().Length > boatBoxes.Length ? boatBoxes.Length : port.GetRequests().Length;

        for (int i = 0; i < max;i++ )
        {
            boatBoxes[i].Load();
            yield return new WaitForSeconds(0.5f);
        }

        loadBoxesRoutine = null;
    }

    private void InitBoxes()
    {
        // A port locked by level, or a player that is not current, shows no crates.
        if (port.Level > Player.Current.level || !Player.Current.IsCurrent())
        {
            HideBoxes();
            return;
        }

        var index = 0;

        var reqs = port.GetRequests();
        foreach(var box in boatBoxes)
        {
            // Crates past the request count get null, which makes BoatBoxes.Init hide them. For
            // example, 2 requests and 3 crates leave crate 2 hidden.
            var req = index < reqs.Length ? reqs[index] : null;
            box.Init(req);
            index++;
        }
    }
}

/// <summary>
/// A single clickable crate bound to one port request. It is paid for on tap, then shows its reward
/// and reports completion through OnComplete.
/// </summary>
public class BoatBoxes : MonoBehaviour, IClickable
{
    public BoatBubble bubble;
    public SpriteRenderer rewardImage;
    public Animator MyAnimator;
    public EntityPort Owner
    {
        get;
        set;
    }

    [NonSerialized]
    public EntityPort.Request TargetRequest;

    public Action<EntityPort.Request> OnComplete;

    /// <summary>
    /// This is resolved from the current player's entities, not from Owner.
    /// </summary>
    EntityPort port { get { return Player.Current.Entities.GetEntity<EntityPort>(); } }
    /// <summary>
    /// Taps are ignored unless the current player is the active one and a request is bound. An
    /// unpaid request starts payment, and a paid one selects the port's map object.
    /// </summary>
    public void OnTap()
    {
        if (Player.Current != Player.Active)
            return;

        if (TargetRequest == null)
            return;

        if (!TargetRequest.IsComplete)
        {
            Pay();
        }
        else
        {
            port.GetData<ComponentMapObjectData>().OnObjectSelect();
        }
    }
    void Pay()
    {
        // The callback marks the request complete and redraws the crate as loaded before raising
        // OnComplete.
        Payment.Pay(TargetRequest.Item, StatisticTag.Port, () =>
        {
            TargetRequest.IsComplete = true;
            AudioController.Play("BoxPut");
            Init(TargetRequest);

            if (OnComplete != null)
                OnComplete(TargetRequest);
        }, null, port.ViewGameObject);
    }
    public void Init(EntityPort.Request _request)
    {
        // An early return leaves the previous TargetRequest in place.
        if (_request == null || !FlyingShip.instance.available)
        {
            Hide();
            return;
        }

        TargetRequest = _request;

        MyAnimator.SetBool("IsLoaded", TargetRequest.IsComplete);
        // GotReward turns on once every request is done and the reward is still uncollected.
        MyAnimator.SetBool("GotReward", !Owner.IsCollected && Owner.IsAllCompleted());
        
        if(!TargetRequest.IsComplete)
        {
            bubble.Init(_request.Item, OnTap);

            if(rewardImage != null)
            {
                rewardImage.enabled = false;
            }
        }else
        {
            bubble.Active = false;
            if(rewardImage != null)
            {
                rewardImage.enabled = true;
                // Prefers a Tool-category reward icon and otherwise uses the first reward, so
                // Rewards must not be empty.
                var item = TargetRequest.Rewards.ToList().Find(x => x.Category == ItemCategory.Tool);
                rewardImage.sprite = item != null ? item.Data.icon : TargetRequest.Rewards[0].Data.icon;
            }
        }
    }

    public void OnLoad()
    {
        if(TargetRequest != null)
            Init(TargetRequest);
    }
    public void Load()
    {
        // Shows the crate only when it holds a request and the owning port reports IsAvailible.
        if (TargetRequest == null || !Owner.IsAvailible)
        {
            MyAnimator.SetBool("IsVisible", false);
            return;
        }

        MyAnimator.SetBool("IsVisible", true);

        Init(TargetRequest);
    }
    public void Hide()
    {
        MyAnimator.SetBool("IsVisible", false);
    }

    public void OnShown() {}

    /// <summary>
    /// The bubble is switched off once the hide finishes.
    /// </summary>
    public void OnHidden()
    {
        bubble.gameObject.SetActive(false);
    }
}
