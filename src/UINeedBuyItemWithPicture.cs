/*
 * Adds a title and a description to the buy list, localized from keys that subclasses supply by
 * overriding the two key methods. Both texts are set again after each SetItems.
 */
using UnityEngine;
using UnityEngine.UI;
using Mimenia.SDK;
using Mimenia.SDK.Items;
using Mimenia.SDK.Plugins;
using System.Collections.Generic;

public class UINeedBuyItemWithPicture : UINeedBuyItem {
	[SerializeField]
	protected Text titleText;

	[SerializeField]
	protected Text descriptionText;

	#region GUIManager

	protected virtual string LocaleKeyTitle() {
		// An override is needed for a real key, since the base key is empty.
		return string.Empty;
	}

	protected virtual string LocaleKeyDescription() {
		return string.Empty;
	}
	public override void SetItems(IList<Item> items, StatisticTag pTag, GameObject pObj) {
		base.SetItems(items, pTag, pObj);

		SetCurrentTitleAndImage();
	}

	private void SetCurrentTitleAndImage() {
		// Either text field may be left unassigned, and it is then skipped.
		if (titleText != null)
			titleText.text = Language.Get(LocaleKeyTitle(), new string[0]);

		if (descriptionText != null)
			descriptionText.text = Language.Get(LocaleKeyDescription(), new string[0]);
	}

	#endregion
}
