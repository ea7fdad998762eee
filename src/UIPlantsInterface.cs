/*
 * Feeding window for plants. SetTargets puts the tapped plant first, followed by the player's
 * other plants of the same category and tag mask. For a dead plant, SetUIInfo offers its required
 * item; for a living one, it opens the progress window when no drop is ready. Dropping the item on
 * a dead target calls Collect(false); if that returns false, one unit is paid for, Collect(true)
 * runs in the callback and the window closes.
 */
using System.Collections.Generic;
using Mimenia.SDK;
using Mimenia.SDK.Entities;
using Mimenia.SDK.GUI;
using Mimenia.SDK.Items;
using Mimenia.SDK.Plugins;
using UnityEngine;

public class UIPlantsInterface:UIFeedBase{

	private bool isDead;
	private int itemGroup;
	private bool isFirst;
	private ItemData _itemRequired;

	protected override bool DragHandle(GameObject _object, int _reciepeId) {

		HidePanelAndItems();

		EntityPlant plant = CheckPlantTargets(_object);

		// The first drop must land on the tapped plant; after that any target needing the same
		// item counts, and anything that is not a target is passed over.
		if(plant != null && (plant == target || !isFirst) && (_itemRequired==null || _itemRequired == plant.ItemRequired))
		 if (plant.IsDead && isDead) {
			isFirst = false;

			// A failed free collect buys one unit of the required item and retries. The drop then
			// counts as handled.
			if (!plant.Collect(false)) {
				
				Payment.Pay(new List<Item>() {new Item(plant.ItemRequired,1)}, StatisticTag.WATER, delegate {
					plant.Collect(true);
				}, null, plant.ViewGameObject);
				
				Close();
				return true;
			}
		}
		return false;
	}

	protected override void SetTargets(EntityBase _entity) {
		var selectedPlants=Player.Current.Entities.GetEntities(_entity.EntityData.Category,_entity.GetData<ComponentJobQueueData>().Settings.RecipeList[0].Item.Data.TagMask);
		// Sized before the tapped plant is removed from the list. With it among 4 matches, it goes
		// to slot 0 and the other 3 fill slots 1 to 3.
		targets = new EntityBase[selectedPlants.Count];
		selectedPlants.Remove(_entity);
		targets[0]=_entity;

		for (int i = 0; i < selectedPlants.Count; i++) {
			targets[i+1] = selectedPlants[i];
		}
		isFirst = true;
		// Later drops only count on plants that need this same item.
		_itemRequired = (target as EntityPlant).ItemRequired;
	}

	private EntityPlant CheckPlantTargets(GameObject _object) {
		foreach (var plant in targets) {
			EntityPlant pl = (EntityPlant)plant;
			if (plant.ViewGameObject == _object) {
				return pl;
			}
		}
		return null;
	}

	protected override void SetUIInfo(ref FeedUIResult _info) {
		itemGroup = target.GetData<ComponentJobQueueData>().Settings.RecipeList[0].Item.Data.TagMask;
		EntityPlant plant = (EntityPlant)target;

		if (plant.IsDead) {				
			// A dead plant offers a single recipe made from its required item.
			_info.Receipes = new List<ItemCraftData>(1) {new ItemCraftData(plant.ItemRequired)};
			isDead = true;
		} else {
			if (targetJob.GotDrop())
				isDead = false;
			else {
				GUIManager.Instance.OpenWindow<UIProgressInterface>(target);
			}
		}

		ShowPanel();
	}

	protected override void InitReciept(List<ItemCraftData> _reciept) {
		int index = -1;
		foreach (ItemCraftData data in _reciept) {
			var item = RecieptItems.getElement(++index, true, true).GetComponent<ReceipeItem>();

			// Uses the first component's icon and id when the recipe has components, and otherwise
			// the item's own. A sawing icon, when present, replaces the picture but not the id.
			var sawingIcon = GetSawingIcon(target);
			var itemIcon = data.Components.Count > 0 ? data.Components[0].Data.icon : data.Item.Data.icon;
			int itemId = data.Components.Count > 0 ? data.Components[0].id : data.Item.id;

			item.ActiveBG(true);
			item.Init((sawingIcon ?? itemIcon), target, null, true, itemId);
		}
	}

	public override void OnClose() {
		base.OnClose();

		// Cleared so DragHandle accepts any required item until SetTargets sets it again.
		_itemRequired = null;
	}
}
