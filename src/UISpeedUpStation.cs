/*
 * Shows a station's countdown, a progress slider, the gem price to skip the wait and one reward
 * per request. The timer coroutine refreshes these every second while NextArriveTime is positive;
 * SpeedUp sets it to -1, so the loop ends and the window closes. The buy button pays gems and then
 * calls the station's SpeedUp.
 */
using System.Collections;
using System.Linq;
using Mimenia.SDK.Entities;
using Mimenia.SDK.GUI;
using Mimenia.SDK.Items;
using Mimenia.SDK.Plugins;
using Mimenia.SDK.Tools;
using UnityEngine.UI;
using UnityEngine;

public class UISpeedUpStation : WindowBase
{
	[SerializeField]
	private Button closeButton;
	[SerializeField]
	private Button couseNowButton;
	[SerializeField]
	private Text titleText;
	[SerializeField]
	private Text descriptionText;
	[SerializeField]
	private Text timeText;
	[SerializeField]
	private Text speedUpPriceText;
	[SerializeField]
	protected GUIList rewardItems;
	[SerializeField]
	private MainSlider slider;
	[SerializeField]
	private Text speedUpButtonText;

	private EntityDatabase.IStation station;

	/// <summary>
	/// The cooldown read when the window opens is taken as the full wait; with max 240 and 60
	/// seconds left, the slider shows 0.75.
	/// </summary>
	private float max;

	IEnumerator UpdateTimer()
	{
		while (station.NextArriveTime > 0)
		{
			var delta = station.NextArriveTime - Clocks.time;
			timeText.text = Language.Get(station.GetArriveTag, Clocks.SecToTime(delta));
			slider.value = (max - delta) / max;
			var price = GamePricing.SpeedUpPrice(station.NextArriveTime - Clocks.time);
			speedUpPriceText.text = price.ToString();
			yield return new WaitForSeconds(1);

		}
		Close();
	}

	public override bool Open(EntityBase _entity)
	{
		// Entities that do not implement IStation are refused, so the window never opens without a
		// station.
		station = _entity as EntityDatabase.IStation;
		if (station == null) return false;
		return base.Open(_entity);
	}

	public override void OnOpen()
	{
		titleText.text = station.GetTitleTag.Localize();
		speedUpButtonText.text = station.GetButtonTag.Localize();

		max = station.Cooldown;
		StopCoroutine(UpdateTimer());
		StartCoroutine(UpdateTimer());

		// Listeners are added on each open and all are removed in OnClose, so reopening the window
		// does not stack click handlers.
		closeButton.onClick.AddListener(Close);
		// The price is worked out again at click time from the seconds left, not taken from the
		// last displayed text.
		couseNowButton.onClick.AddListener(() => Payment.Pay(new Item(
					Mimenia.SDK.Player.Current.Items.Gems.id,
					GamePricing.SpeedUpPrice(station.NextArriveTime - Clocks.time)
					), StatisticTag.IMMEDIATE_SALES_DIV, CouseBoatNow, null, station.GetViewObject()));

		int index = 0;
		rewardItems.Clear(0);
		foreach (var item in station.GetRequests())
		{
			var element = (ItemPrefab)rewardItems.getElement(index++);
			// A reward outside the None and Currency categories is preferred; otherwise the
			// request's first reward is shown.
			var reward = item.Rewards.ToList().Find(x => x.Category != ItemCategory.None && x.Category != ItemCategory.Currency);
			var shown = reward ?? item.Rewards[0];
			element.Init(shown.id, shown.Count.ToString());
		}

		base.OnOpen();
	}

	public override void OnClose()
	{
		closeButton.onClick.RemoveAllListeners();
		couseNowButton.onClick.RemoveAllListeners();
		base.OnClose();
	}

	private void CouseBoatNow()
	{
		station.SpeedUp();
		Close();
	}
}
