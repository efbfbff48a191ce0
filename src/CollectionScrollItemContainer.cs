/*
 * Fans a page of set data out to a fixed row of item widgets, and passes selection, empty-mode and
 * refresh calls on to them. Widgets past the end of the data receive null. Every widget gets the
 * same widget index.
 */
using System.Collections.Generic;
using UnityEngine;

public class CollectionScrollItemContainer : MonoBehaviour {
	public List<CollectionScrollItem> items;

	public void UpdateData(List<SetData> dataList, int widgetIndex) {
		for (int i = 0; i < items.Count; ++i) {
			if (i < dataList.Count) {
				items[i].UpdateData(dataList[i]);
			} else {
				items[i].UpdateData(null);
			}
			
			items[i].setItemIndex(widgetIndex);
		}

		// On Android TV, pressing up from the first widget moves focus to the collection window's
		// close button.
		if (evbenia.plugins.DeviceInfo.Get.IsAndroidTV) {
			items[0].GetComponent<FrameSelection>().onUp = CollectionWindow.Get.closeButton.gameObject;
		}
	}

	public void SetEmptyMode() {
		foreach (CollectionScrollItem item in items) {
			item.SetEmptyMode(true);
		}
	}

	public void SetSelection(SetData setData) {
		foreach (CollectionScrollItem item in items) {
			item.SetSelection(setData);
		}
	}

	public void UpdateItem(int setId) {
		foreach (CollectionScrollItem item in items) {
			// Only widgets bound to this set id redraw; widgets with null setData are skipped.
			if (item.setData != null && item.setData.id == setId) {
				item.UpdateView();
			}
		}
	}
}
