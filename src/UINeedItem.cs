/*
 * Base window that lists items with their counts. The close and ok buttons get listeners on open
 * and lose all of them on close, and OkButtonClick does nothing unless a subclass overrides it.
 */
using System.Collections.Generic;
using Mimenia.SDK;
using Mimenia.SDK.GUI;
using Mimenia.SDK.Items;
using Mimenia.SDK.Plugins;
using UnityEngine;
using UnityEngine.UI;

public class UINeedItem : WindowBase {
	[SerializeField]
	protected Button closeButton;

	[SerializeField]
	protected Button okButton;

	[SerializeField]
	protected GUIList itemsList;

	protected StatisticTag myTag;
	protected GameObject myObj;

	#region UI

	public virtual void SetItems(IList<Item> items, StatisticTag pTag, GameObject pObj) {
		int index = 0;
		itemsList.Clear(0);
		foreach (Item item in items) {
			(itemsList.getElement(index++, true) as ClickableItemPrefab).Init(item.id, item.Count.ToString());
		}
	}

	public virtual void OkButtonClick() {
	}

	public override void OnOpen() {
		closeButton.onClick.AddListener(delegate {
			Close();
		});

		okButton.onClick.AddListener(OkButtonClick);
	}

	public override void OnClose() {
		closeButton.onClick.RemoveAllListeners();
		okButton.onClick.RemoveAllListeners();
	}

	/// <summary>
	/// Opens before SetItems so OnOpen has wired the buttons. The extra close handler on ok lasts
	/// until OnClose removes all listeners.
	/// </summary>
	public static void Show(IList<Item> items, string titleText, StatisticTag pTag, GameObject pObj) {
		var wnd = GUIManager.Instance.GetWindow<UINeedItem>();
		wnd.Open();
		wnd.SetItems(items, pTag, pObj);
		wnd.okButton.onClick.AddListener(delegate {
			wnd.Close();
		});
	}

	#endregion
}
