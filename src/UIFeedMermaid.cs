/*
 * Mermaid cutscene window. Open accepts only a mermaid entity with a quest, shows the first quest
 * task as a drag item and places a copy of the mermaid's model under mobParent. Copies are
 * instantiated once, named after the entity and kept in allMobs, then shown again by name on later
 * opens. A drag that moves the pointer starts a payment for the quest tasks, and success completes
 * the quest and closes the window. The drag handlers are added on open and removed on close.
 */
using Mimenia.SDK;
using Mimenia.SDK.Entities;
using Mimenia.SDK.GUI;
using Mimenia.SDK.Plugins;
using Mimenia.SDK.Quests;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class UIFeedMermaid : WindowBase {
	[SerializeField]
	private float animDelay = 8.0f;
	[SerializeField]
	private DragItemPrefab item;
	[SerializeField]
	private Button waitButton;

	private EntityCutsceneMermaid _mermaid;
	private Coroutine animRoutine;

	/// <summary>
	/// UI copies of models, each named after its entity's EntityData.name.
	/// </summary>
	private List<GameObject> allMobs = new List<GameObject>();
	public GameObject mobParent;

	/// <summary>
	/// Pointer position at drag start, compared with the position at drag end.
	/// </summary>
	private Vector2 startPosition;

	#region Mobs

	private void StartClickerAnim(GameObject clicker) {
		UnitAppearance.StartAnimationLoop(clicker.GetComponent<UnitAppearance>(), this, ref animRoutine);
	}

	private void HideMobsPrefabs() {
		foreach (var mob in allMobs) {
			mob.SetActive(false);
		}
	}

	private void ShowMobsPrefab(GameObject prefab) {
		HideMobsPrefabs();
		foreach (var mob in allMobs) {
			// Matches on the name SetMobsPrefab gave the copy, so a later open reuses it instead
			// of instantiating again.
			if (_mermaid.EntityData.name == mob.name) {
				mob.SetActive(true);
				StartClickerAnim(mob);
				return;
			}
		}
		// No cached copy matched, so a new one is built.
		SetMobsPrefab(prefab);
	}

	private void SetMobsPrefab(GameObject prefab) {
		var mob = Instantiate(prefab);
		var animator = mob.GetComponent<UnitAppearance>();

		if (animator != null)
			animator.enabled = false;

		var billboard = mob.GetComponent<Billboard>();
		if (billboard != null)
			billboard.enabled = false;

		var unit = mob.GetComponent<YardUnit>();
		if (unit != null)
			unit.enabled = false;

		var collider = mob.GetComponent<BoxCollider>();
		if(collider!=null)
			collider.enabled = false;

		var clickerObject = mob.GetComponent<ClickerObject>();	
		if(clickerObject!=null)
			clickerObject.enabled = false;

		// Layer 5 is Unity's built-in UI layer. The copy and all its children are moved to it.
		mob.gameObject.layer = 5;
		mob.name = _mermaid.EntityData.name;
		mob.transform.SetParent(mobParent.transform);

		var children = mob.GetComponentsInChildren<Transform>(true);
		mob.layer = 5;
		foreach (var child in children) {
			child.gameObject.layer = 5;
		}
		var skeleton = mob.GetComponent<SkeletonHandle>();
		if (skeleton != null)
			skeleton.Init(_mermaid, _mermaid.EntityData);

		mob.SetActive(false);        
		mob.transform.SetParent(mobParent.transform);
		// The copy sits at the parent's origin at unit scale.
		mob.transform.localPosition = Vector3.zero;
		mob.transform.localScale = Vector3.one;
		mob.transform.rotation = new Quaternion(0, 0, 0, 0);
		mob.SetActive(true);

		allMobs.Add(mob);

		StartClickerAnim(mob);
	}

	public void ShowMob(GameObject entityCustomer) {
		mobParent.SetActive(true);

		ShowMobsPrefab(entityCustomer);
	}
	#endregion

	public override bool Open(EntityBase _entity) {		
		_mermaid = _entity as EntityCutsceneMermaid;
		if (_mermaid == null || _mermaid.Quest == null) {
			return false;
		}
		if (Open()) {
			Init(_mermaid);
			return true;	
		} else {
			return false;
		}
	}

	public override void OnOpen() {
		base.OnOpen();

		GameCamera.instance.Zoom(GameCamera.ZoomLevel.Close);

		// Added here and removed in OnClose, so a closed window ignores drags.
		UIEventManager.onReciepeDragStart += ReciepeDragStart;
		UIEventManager.onReciepeDragEnd += ReciepeDragEnd;

		mobParent.transform.parent.gameObject.SetActive(true);
		waitButton.gameObject.SetActive(true);
	}

	public override void OnClose() {
		base.OnClose();

		UIEventManager.onReciepeDragStart -= ReciepeDragStart;
		UIEventManager.onReciepeDragEnd -= ReciepeDragEnd;

		mobParent.transform.parent.gameObject.SetActive(false);

		waitButton.onClick.RemoveAllListeners();
		waitButton.gameObject.SetActive(false);

		HideMobsPrefabs();
	}

	void ReciepeDragStart(int itemId) {
		startPosition = Input.mousePosition;
	}

	void ReciepeDragEnd(int _receipeId, bool _isCanceled) {
		// Any nonzero pointer movement counts as a drop, even when the drag was canceled.
		if (Vector2.Distance(startPosition, (Vector2)Input.mousePosition) > 0)
			OnRecieptEnter();
	}

	void OnRecieptEnter() {
		TrySell();
	}


	private void TrySell() {
		// Nothing happens unless the quest is ready or buyable.
		if (!_mermaid.Quest.IsBuyable && !_mermaid.Quest.ready)
			return;

		// Pays for all quest tasks. The callback checks _mermaid before it completes the quest and
		// closes the window.
		Payment.Pay(_QuestHelper.ToItems(_mermaid.Quest.tasks), StatisticTag.QUEST, delegate {
			if (_mermaid != null) {
				_mermaid.CompleteQuest();
				Close();
			}
		}, null, _mermaid.ViewGameObject);
	}

	private void Init(EntityCutsceneMermaid mermaid) {
		// Only the first task is shown, with the owned count against the required count.
		QuestTask item = mermaid.Quest.tasks[0];
		this.item.Init(item.itemID, Player.Current.Items.ItemCount(item.itemID), item.itemCount);
		this.item.gameObject.SetActive(true);

		bool active = mermaid.Quest.ready || mermaid.Quest.IsBuyable;
		this.item.SetActive(active);

		ShowMob(_mermaid.EntityData.prefab);
		// OnClose removes all of the wait button's listeners, so each open adds one close handler.
		waitButton.onClick.AddListener(delegate {
			Close();
		});
	}
}
