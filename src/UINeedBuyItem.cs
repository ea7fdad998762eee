/*
 * Lists the required items, each with its own buy button, and sets the ok button's look to active
 * only when the player owns enough of every item.
 */
using System.Collections.Generic;
using Mimenia.SDK;
using Mimenia.SDK.GUI;
using Mimenia.SDK.Items;
using Mimenia.SDK.Plugins;
using UnityEngine;
using UnityEngine.UI;

public class UINeedBuyItem : UINeedItem {
	public override void SetItems(IList<Item> items, StatisticTag pTag, GameObject pObj) {
		myObj = pObj;
		myTag = pTag;

		if (!IsOpened) {
			Open();
		}

		int index = 0;
		itemsList.Clear(0);
		foreach (Item item in items) {
			((itemsList.getElement(index++, true)) as BuyItemPrefab).Init(item, () => {
				SetItems(items, myTag, myObj);
			}, myTag, myObj);
		}

		CheckButtonActive(items);
	}
		
	protected void CheckButtonActive(IList<Item> items) {
		bool toggle = true;
		foreach (Item item in items) {
			int required = item.Count;
			int actual = Player.Current.Items.ItemCount(item.id);

			// An empty list leaves toggle true.
			toggle &= (required <= actual);
		}

		okButton.GetComponent<SpriteToggle>().Active = toggle;
	}
}
