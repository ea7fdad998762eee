/*
 * Shows a job queue: the running job's icon, count and countdown, one cell per waiting job, empty
 * cells up to the queue size, and a buy cell for an extra slot when that slot has a price. Init
 * redraws everything from the queue data and starts a one-second timer coroutine, and Refresh
 * reruns Init with the stored data. SetTimer writes the countdown and the speed-up price, and it
 * caches the last price so the label is only rewritten when the price changes. Open wires the
 * speed-up button and resets that cache, and Close removes every button listener.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Mimenia.SDK;
using Mimenia.SDK.Entities;
using Mimenia.SDK.Items;
using Mimenia.SDK.Tools;
using Mimenia.SDK.Plugins;

public class TaskPanel : MonoBehaviour {
	public Button SpeedUpButton;
	public Text titleText;
	public Image CurrentJobImage;
	public Text CurrentJobCountText;
	public Text TimerText;
	public Text EmptyText;
	public Text boostPrice;
	public GUIList SlotItemsList;
	public Image SpeedupPriceIcon;
	private ComponentJobQueueData _jobData;

	/// <summary>
	/// -1 stands for no price shown yet, so the first SetTimer after Open writes the price label.
	/// </summary>
	private int lastPrice=-1;

	public void Refresh() {
		if (this._jobData != null) {
			Init(this._jobData);
		}
	}

	public void Init(ComponentJobQueueData jobData) {
		SlotItemsList.Clear(0);
		this._jobData = jobData;
		// The running job takes one queue slot, so the list gets one cell fewer. For example, 4
		// slots give 3 waiting cells.
		int maxQueueSlots = jobData.GetQueueSlots() - 1;
		var job = jobData.GetCurrentJob();
		if (job != null) {
			SpeedUpButton.gameObject.SetActive(true);
			CurrentJobImage.enabled = true;
			EmptyText.enabled = false;
			CurrentJobImage.sprite = ItemDatabase.instance[job.ID].icon;
			int count = job.Count;
			if (count > 1) {
				CurrentJobCountText.enabled = true;
				CurrentJobCountText.text = "x" + count;
			} else {
				CurrentJobCountText.enabled = false;
			}
			int position = 0;
			var jobsQueue = new Queue<EntityJob>(jobData.GetJobs());
			// Skips the first job in the queue, leaving the rest for the waiting cells.
			jobsQueue.Dequeue();
			foreach (EntityJob j in jobsQueue) {
				(SlotItemsList.getElement(position, true) as TaskItem).Init(j.AsItem.icon);
				position++;
			}
			if (position < maxQueueSlots) {
				for (; position < maxQueueSlots; position++) {
					(SlotItemsList.getElement(position, true) as TaskItem).Init(null);
				}
			}
			// Coroutines can only start while the object is active in the hierarchy.
			if (gameObject.activeInHierarchy && _jobData!=null) {
				StartCoroutine(UpdateTimer());
			} else {
				StopCoroutine(UpdateTimer());
			}
		} else {
			SpeedUpButton.gameObject.SetActive(false);
			CurrentJobImage.enabled = false;
			EmptyText.enabled = true;
			CurrentJobCountText.enabled = false;
			TimerText.enabled = false;
			for (int position = 0; position < maxQueueSlots; position++) {
				(SlotItemsList.getElement(position, true) as TaskItem).Init(null);
			}
		}
		titleText.text = jobData.Entity.EntityData.name.Localize();

		// Asks the price of position maxQueueSlots + 2, which is one past the queue size. With 4
		// slots that is position 5, and a positive price adds the buy cell there.
		bool canBuySlot=_jobData.SlotPrice(maxQueueSlots + 2) > 0;
		    if(canBuySlot){
		        InitSlotUp();
		    }
	}

	private void SpeedUp() {
		// Pays the speed-up price in gems. The job is finished and the panel redrawn only in the
		// success callback.
		Payment.Pay(new Item(Player.Current.Items.Gems.id,GamePricing.SpeedUpPrice(_jobData)),StatisticTag.JOB, delegate {
			_jobData.DoCurrentJob();
			Refresh();
		}, null, _jobData.Entity.ViewGameObject);
	}

	private void BuySlot() {
		// When SlotPurchase returns false, the gem bank page opens instead.
		if (_jobData.SlotPurchase()) {
			Refresh();
		} else {
			UIBank.ShowPage(Player.Current.Items.Gems.id, StatisticTag.SLOTBUY);
		}
	}

	private void InitSlotUp() {
		int position = _jobData.GetQueueSlots() + 1;
		int price = _jobData.SlotPrice(position);
		TaskItem taskItem = (SlotItemsList.getElement(position, true) as TaskItem);
		taskItem.Init(BuySlot, price);
	}

	private void SetTimer() {
		float t = _jobData.GetCurrentJob().Timer;
		// At zero or below, the countdown text is hidden, but UpdateTimer keeps ticking while a
		// current job exists.
		if (t>0) {
			TimerText.text = Clocks.SecToTime(t);
		} else {
			TimerText.enabled = false;
		}

		var newPrice=GamePricing.SpeedUpPrice(_jobData);
if(newPrice!=lastPrice){
			// A price of zero shows the localized free label and hides the gem icon.
			if (newPrice > 0) {
				SpeedupPriceIcon.gameObject.SetActive(true);
				boostPrice.text = newPrice.ToString();
			} else {
				SpeedupPriceIcon.gameObject.SetActive(false);
				boostPrice.text = Language.Get("free", new string[0]);
			}
		}
		lastPrice=newPrice;
	}

	private System.Collections.IEnumerator UpdateTimer() {
		WaitForSeconds sec = new WaitForSeconds(1);
		SetTimer();
		TimerText.enabled = true;
		// Ticks once a second until there is no current job, then hides the timer.
		while (_jobData.GetCurrentJob() != null) {
			SetTimer();
			yield return sec;
		}
		TimerText.enabled = false;
	}

	void OnEnable() {
		// Price rule changes redraw the timer and price only while the panel is enabled, because
		// OnDisable unsubscribes.
		GamePricing.PriceCalculationModified += RefreshTimer;
	}

	void OnDisable() {
		GamePricing.PriceCalculationModified -= RefreshTimer;
	}

	private void RefreshTimer(){
		// SetTimer reads the current job, so the event is ignored before Init and when the queue
		// has no job.
		if(_jobData!=null && _jobData.GotJob()){
			SetTimer();
		}
	}

	public void Open() {
		lastPrice=-1;
		// Close removes all listeners, so pairing each Open with a Close keeps a single SpeedUp
		// handler.
		SpeedUpButton.onClick.AddListener(SpeedUp);
		gameObject.SetActive(true);
	}

	public void Close() {
		SpeedUpButton.onClick.RemoveAllListeners();
		gameObject.SetActive(false);
	}
}
