/*
 * Area purchase window. Show fetches the window, and Init either lists the area's item price, if
 * the player's level is high enough, or shows the level hint. Paying the listed items unlocks the
 * area, removes its highlight and closes the window. Closing the window or hiding the hint also
 * removes the highlight.
 */
using UnityEngine;
using System.Collections;
using Mimenia.SDK;
using Mimenia.SDK.Entities;
using Mimenia.SDK.GUI;
using Mimenia.SDK.Items;
using Mimenia.SDK.Plugins;
using Mimenia.SDK.Tools;
using System.Collections.Generic;

public class UIExtendAreaInterface : UINeedBuyItemWithPicture {
	private Area _myArea;
	private int _minLevel;

	#region Logic

	protected void ExtendArea() {
		_myArea.Set(true,true);
		_myArea.ToggleHighlight(false);
		Close();
	}

	/// <summary>
	/// Kept from Init so the ok button pays for the same list that was shown.
	/// </summary>
	IList<Item> needs;
	public override void OkButtonClick() {
		Payment.Pay(needs, StatisticTag.QUEST,delegate {
			ExtendArea();
		},null,AreaManager.instance.gameObject);
	}

	void Init(Area area) {
		_myArea = area;
		_minLevel = _myArea.Level;

		// The level check is made against the area's Level, copied into _minLevel.
		if (Player.Current.level >= _minLevel) {
			if (!IsOpened) {
				Open();
			}
			needs=_myArea.ItemPrice;
			SetItems(needs, StatisticTag.RECIPE, AreaManager.instance.gameObject);
		} else {
			SoaringText.instance.Init(_minLevel);
			// Every call below the level adds another handler to the hint; each drops itself when
			// the hint hides.
			SoaringText.instance.hideMessage += instance_hideMessage;
		}
	}

	protected void instance_hideMessage() {
		SoaringText.instance.hideMessage -= instance_hideMessage;
		_myArea.ToggleHighlight(false);
	}

	#endregion

	#region Manager

	public override void OnClose() {
		_myArea.ToggleHighlight(false);

		base.OnClose();
	}

	public static void Show(Area area) {
		GUIManager.Instance.GetWindow<UIExtendAreaInterface>().Init(area);
	}

	protected override string LocaleKeyDescription() {
		return "get_area_text";
	}

	protected override string LocaleKeyTitle() {
		return "learn_area";
	}

	#endregion
}
