/*
 * Shows one request's item in a bubble above a caravan wagon and pays for that item when the wagon
 * is tapped. Init picks the animation from the parent Camelcade's availability and from whether
 * the owner has completed all its requests. While a bubble is open, a global items-updated
 * subscription keeps the bubble in step with the player's items. On payment the request is marked
 * complete and OnComplete is raised; Camelcade.Init wires that event to the station's OnComplete.
 */
using Mimenia.SDK.Items;
using Mimenia.SDK.Plugins;
using UnityEngine;
using System;

public class Carriage : MonoBehaviour, IClickable
{
	[SerializeField]
	private Animator animator;
	[SerializeField]
	private GameObject readyEffect;
	[SerializeField]
	private BoatBubble bubble;
	public Collider MyCollider { get; set; }
	private const string CloseAnimName = "stay_takes";
	private const string OpenAnimName = "stay_give";
	private const string GoAnimName = "go";
	private const string SpeedUpGoAnimName = "run";
	private const string StopAnimName = "stay_wait";
	private const string GotovAnimName = "stay_money";
	public EntityPort.Request TargetRequest { get; set; }

	public void Go(bool _isSpeedUp)
	{
		// SetCarriegesCollider changes the collider before calling Go, so the walk or run
		// animation starts, and the bubble clears, only when colliders have just been switched off
		// at the start of a path.
		if (MyCollider.enabled) return;

		Clear();
		animator.CrossFade(_isSpeedUp ? SpeedUpGoAnimName : GoAnimName, 0f);
	}

	void ItemUpdate(Mimenia.SDK.Player _p, int _pid, int _pcount, StatisticTag _pStatisticTag)
	{
		// The handler removes itself once the request is gone, which CompleteRequest causes by
		// nulling TargetRequest after payment.
		if (TargetRequest == null)
		{
			PlayerItems.ItemsUpdatedEventGlobal -= ItemUpdate;
			return;
		}
		RefreshBubbleView();
	}

	public void Clear()
	{
		PlayerItems.ItemsUpdatedEventGlobal -= ItemUpdate;
		bubble.Active = false;
	}

	private void Awake()
	{
		MyCollider = GetComponent<Collider>();
		camelcade = GetComponentInParent<Camelcade>();
	}

	private void OnDestroy()
	{
		PlayerItems.ItemsUpdatedEventGlobal -= ItemUpdate;
	}

	#region IClickable implementation
	public void OnTap()
	{
		if (!Mimenia.SDK.Player.Active.IsCurrent()) return;

		// A wagon with no request or no item passes the tap to the station, and TakeRewards does
		// nothing until all requests are complete.
		if (TargetRequest != null && TargetRequest.Item != null)
		{
			if (!TargetRequest.IsComplete) CompleteRequest();
		}
		else
		{
			camelcade.Owner.TakeRewards();
		}
	}

	#endregion

	private void CompleteRequest()
	{
		if (TargetRequest == null)
			return;

		Payment.Pay(TargetRequest.Item, StatisticTag.QUEST, () =>
		{
			// The request is marked complete before OnComplete fires, so the station's TrySend
			// sees it as done when it checks every request.
			TargetRequest.IsComplete = true;
			OnComplete.Invoke(TargetRequest);
			Init(TargetRequest);
			TargetRequest = null;
		}, null,
		camelcade != null ? camelcade.gameObject : null);
	}

	private Camelcade camelcade;
	public Action<EntityPort.Request> OnComplete;
	/// <summary>
	/// This flag is false exactly while the items subscription added in Init is live, so the check
	/// at the top of Init removes the old subscription before a second one can be added.
	/// </summary>
	bool closed = true;
	public void SetScale(Vector3 _scale)
	{
		transform.localScale = _scale;
	}

	public void Init(EntityPort.Request _request)
	{
		if (camelcade.Owner.IsAllCompleted())
		{
			if (camelcade.available)
			{
				animator.CrossFade(GotovAnimName, 0f);
				readyEffect.SetActive(true);
			}
		}
		else
		{
			if (readyEffect != null) readyEffect.SetActive(false);
			if (camelcade.available && _request != null && !_request.IsComplete)
			{
				animator.CrossFade(StopAnimName, 0f);
			}
		}

		if (!closed)
		{
			ClickerObjectBase.PlayPuff(transform.position, "Puff");
			Clear();
		}

		// TargetRequest keeps its old value when the caravan is away, the request is null or every
		// request is already complete.
		if (!camelcade.Owner.IsAvailable || _request == null || camelcade.Owner.IsAllCompleted())
			return;

		TargetRequest = _request;

		if (!TargetRequest.IsComplete)
		{
			// If the request is incomplete but the caravan is not at the station, it is stored
			// without opening a bubble.
			if (!camelcade.available) return;
			if (TargetRequest.Item != null)
			{
				RefreshBubbleView();
				PlayerItems.ItemsUpdatedEventGlobal += ItemUpdate;
				closed = false;
				animator.CrossFade(StopAnimName, 0f);
			}
		}
		else
		{
			animator.CrossFade(CloseAnimName, 0f);
			closed = true;
		}
	}

	private void RefreshBubbleView()
	{
		// The bubble is switched off first so that Init rebuilds it with the current item.
		bubble.Active = false;
		var item = TargetRequest.Item;
		bubble.Init(item, OnTap);
	}

	public void Load()
	{
		// A completed request is re-initialised, which plays the closed animation, instead of
		// simply reactivating the wagon.
		if (TargetRequest != null && TargetRequest.IsComplete)
		{
			Init(TargetRequest);
			return;
		}

		gameObject.SetActive(true);
	}

	public void PlayCollect()
	{
		animator.CrossFade(OpenAnimName, 0f);
	}
}
