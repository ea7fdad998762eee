/*
 * Daily bonus window. Opening checks the entity, the player's level and an optional quest, then
 * lays out one day cell per reward after the open animation. The text and buttons depend on
 * whether today's bonus is already collected. Closing clears the list and, if the bonus is
 * uncollected, points the camera at the daily entity before collecting.
 */
using UnityEngine;
using UnityEngine.UI;
using Mimenia.SDK;
using Mimenia.SDK.Entities;
using Mimenia.SDK.GUI;
using Mimenia.SDK.Items;
using System.Collections;

public class UIDailyBonus : WindowBase {
	/// <summary>
	/// Set in Awake, so it holds whichever instance woke last.
	/// </summary>
	public static UIDailyBonus Instance;

	[SerializeField]
	private StringLocale messageTake = "daily_text";

	[SerializeField]
	private StringLocale messageComplete = "daily_text_complete";

	[SerializeField]
	private GUIList daysList;
	[SerializeField]
	private Button takeButton;
	[SerializeField]
	private Button closeButton;
	[SerializeField]
	private Text descriptionText;

	private EntityDaily entityDaily;

	protected override void Awake() {
		Instance = this;
		// Close runs from both buttons.
		takeButton.onClick.AddListener(Close);

		closeButton.onClick.AddListener(Close);
		base.Awake();
	}

	public override bool Open(EntityBase _entity) {
		EntityDaily daily = _entity as EntityDaily;
		if (daily == null)
			return false;

		// If the player's level is too low, the required level is shown as a floating hint and the
		// window stays shut.
		if (_entity.Player.level < daily.LevelRequired) {
			SoaringText.instance.Init(daily.LevelRequired);
			return false;
		}
		// A negative QuestRequired means no quest is needed.
		if (daily.QuestRequired >= 0 && !_entity.Player.Quests.IsPlayingOrComplete(QuestDatabase.Instance[daily.QuestRequired])) {
			return false;
		}

		// Stored before Open so OnOpen can read it, and cleared again if opening fails.
		entityDaily = daily;
		if (!Open()) {
			entityDaily = null;
			return false;
		}

		return true;
	}

	public override void OnOpen() {
		if (entityDaily == null) {
			// Opening without an entity falls back to the player's own daily entity.
			entityDaily = Player.Current.Entities.GetEntity<EntityDaily>();
		}
		if (entityDaily == null) {
			Close();
			return;
		}

		LoadData();
		descriptionText.text = (entityDaily.IsCollected ? messageComplete : messageTake);
		// An uncollected bonus shows the take button's parent, and a collected one shows only the
		// close button.
		takeButton.transform.parent.gameObject.SetActive(!entityDaily.IsCollected);
		closeButton.gameObject.SetActive(entityDaily.IsCollected);
	}

	/// <summary>
	/// Runs DoCollect on every close, whether or not the bonus was collected before; a window that
	/// OnOpen closed for want of a daily entity has nothing to collect.
	/// </summary>
	public override void OnClose() {
		daysList.Clear(0);
		if (entityDaily == null)
			return;
		if (!entityDaily.IsCollected) {
			GameCamera.instance.Zoom(GameCamera.ZoomLevel.Close);
			GameCamera.instance.Follow(entityDaily.ViewObjectTransform);
		}

		CollectAll();
		entityDaily = null;
	}

	private void LoadData() {
		Item[] _rewards = entityDaily.BonusList;
		// Stops any LoadDays still waiting from an earlier open.
		StopAllCoroutines();
		StartCoroutine(LoadDays(_rewards));
	}

	private IEnumerator LoadDays(Item[] _rewards) {
		if (entityDaily == null) {
			Debug.LogError("EntityDaily is null");
			Close();

			yield break;
		}

		int bonusPosition = entityDaily.BonusPosition;

		// Waits out the window animation before filling the cells.
		yield return new WaitForSeconds(AnimationTime);
		for (int i = 0; i < _rewards.Length; i++) {
			DayItemPrefab prefab = daysList.getElement(i, true) as DayItemPrefab;
			// Only the last day gets enabledBg true, which inverts its background rule. With 7
			// rewards and BonusPosition 2, days 0 to 2 are on, days 3 to 5 are off, and day 6 is
			// on.
			prefab.Init((_rewards[i]), i, bonusPosition, i == _rewards.Length - 1);
		}
		yield return null;
	}


	private void CollectAll() {
		entityDaily.DoCollect();
	}

	public struct Bonus {
		public int Coins;
		public int Gems;

		public Bonus(int _coins, int _gems) {
			Coins = _coins;
			Gems = _gems;
		}
	}
}
