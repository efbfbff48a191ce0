/*
 * Forwards row data and commands from the scroll picker to a fixed list of item views, one row per
 * container. Items beyond the supplied data are switched to empty mode rather than hidden.
 */
using System.Collections.Generic;
using UnityEngine;

public class HomeScrollItemContainer : MonoBehaviour {

    public List<HomeScrollItem> items;

    public int dataIndex;

    /// <summary>
    /// Fills items in order from dataList, so with 3 items and 2 ids the third goes empty. Each
    /// item is tagged with the row index the caller passes in.
    /// </summary>
    public void UpdateData(List<int> dataList, int widgetIndex) {
        for (var i = 0; i < items.Count; i++) {
            if (i < dataList.Count) {
                items[i].UpdateData(dataList[i]);
            }
            else {
                items[i].SetEmptyMode(true);
            }

            items[i].setItemIndex(widgetIndex);
        }
    }

    public void SetSelection(int cardId) {
        for (var i = 0; i < items.Count; i++) {
            items[i].SetSelection(cardId);
        }
    }

    public void SetEmptyMode() {
        for (var i = 0; i < items.Count; i++) {
            items[i].SetEmptyMode(true);
        }
    }

    public void UpdateItemState() {
        for (var i = 0; i < items.Count; i++) {
            var item = items[i];
            if (item.houseCardData != null) {
                item.UpdateView();
            }
            else {
                item.SetEmptyMode(true);
            }
        }
    }
}
