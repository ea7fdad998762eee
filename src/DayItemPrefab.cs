/*
 * Fills one day cell of the daily-bonus list with the reward count, a localized day label numbered
 * from one, a marker for the current day, and a background toggle whose rule flips when enabledBg
 * is set.
 */
using UnityEngine;
using UnityEngine.UI;
using Mimenia.SDK;
using Mimenia.SDK.Entities;
using Mimenia.SDK.GUI;
using Mimenia.SDK.Items;

public class DayItemPrefab : ItemPrefab {
	[SerializeField]
	private Image currentDayImage;
	[SerializeField]
	private SpriteToggle bg;
	[SerializeField]
	private Text dayText;
	[SerializeField]
	private GameObject activePanel;

	/// <summary>
	/// day and currentDay are zero-based. For example, day 2 with currentDay 2 shows label 3 and
	/// lights the marker, and with enabledBg false it turns bg on.
	/// </summary>
	public void Init(Item bonus, int day, int currentDay, bool enabledBg = false) {
		countText.text = bonus.Count.ToString();
		dayText.text = string.Format(Language.Get("daily_day", new string[0]), (day + 1));
		if (currentDayImage != null)
			currentDayImage.enabled = (day == currentDay);
		if (bg != null) {
			if (enabledBg) {
				bg.Active = (day > currentDay);
			} else {
				bg.Active = (day <= currentDay);
			}
		}
	}
}
