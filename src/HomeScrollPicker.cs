/*
 * Drives a recycled vertical list whose rows are HomeScrollItemContainer widgets, each showing one
 * inner list of card ids. SetData stores the rows and sizes the scroll content, and the base
 * picker then calls UpdateWidget to bind rows to widgets. Each container's dataIndex records which
 * row it currently shows, and ShowHelpArrow uses it to find a row that is on screen.
 */
using System.Collections.Generic;
using evbenia.plugins;
using UnityEngine;

public class HomeScrollPicker : RSBasePicker {
    private List<List<int>> _dataList;

    public void SetData(List<List<int>> dataList) {
        _dataList = dataList;

        if (_dataList != null && _widgets != null) {
            // Dragging is allowed only when the row count reaches one less than the widget count,
            // so 4 widgets need at least 3 rows.
            var _enable = _dataList.Count >= _widgets.Length - 1;
            scrollView.draggablePanel.dragEnabled = _enable;
        }

        Reset(_dataList.Count);
        // Content size covers the rows beyond the visible ones: 5 rows on mobile gives (5 - 3.5) *
        // height, which is 1.5 row heights.
        float visibleItem = DeviceInfo.Get.IsMobile ? 3.5f : 2.5f;
        var moreItem = dataList.Count - visibleItem;
        var customSize = moreItem * _widgets[0].height;

        scrollView.draggablePanel.SetContentCustomSize(customSize);
    }

    public override void UpdateWidget(int widgetIndex, int contentIndex) {
        var item = _widgets[widgetIndex].GetComponentInChildren<HomeScrollItemContainer>();
        item.dataIndex = contentIndex;

        // Indexes past the data leave the recycled widget blank instead of showing stale items.
        if (contentIndex < _dataList.Count) {
            item.UpdateData(_dataList[contentIndex], contentIndex);
        }
        else {
            item.SetEmptyMode();
        }
    }

    public void SetSelection(int equipId) {
        for (var i = 0; i < _widgets.Length; i++) {
            var item = _widgets[i].GetComponentInChildren<HomeScrollItemContainer>();
            item.SetSelection(equipId);
        }
    }

    public void UpdateItemsView() {
        for (var i = 0; i < _widgets.Length; i++) {
            var item = _widgets[i].GetComponentInChildren<HomeScrollItemContainer>();
            item.UpdateItemState();
        }
    }

    public UIRect GetRectScrollElement(int cardId) {
        if (_widgets == null) {
            return null;
        }

        for (var i = 0; i < _widgets.Length; i++) {
            var widget = _widgets[i];
            var container = widget.GetComponentInChildren<HomeScrollItemContainer>();
            for (var j = 0; j < container.items.Count; j++) {
                var item = container.items[j];
                if (item.cardId == cardId) {
                    return item.btnBuyNormal;
                }
            }
        }

        return null;
    }

    public void SetPosition(int index) {
        ResetAtIndex(_dataList.Count, index);
    }

    public void ShowHelpArrow(int index, int element) {
        HomeScrollItemContainer itemScroll = null;
        for (var i = 0; i < _widgets.Length; i++) {
            var item = _widgets[i].GetComponentInChildren<HomeScrollItemContainer>();
            if (item.dataIndex == index) {
                itemScroll = item;
                break;
            }
        }

        // Returns when no widget currently shows that row, for example when it is scrolled out of
        // view.
        if (itemScroll == null) {
            return;
        }

        var itemElement = itemScroll.items[element];
        itemElement.ShowHelpArrow();
    }

    public override GameObject GetItem(int contentIndex) {
        // Takes three items per widget, so contentIndex 7 gives widget 2 and element 1.
        var widgetIndex = Mathf.FloorToInt(contentIndex / 3);
        var ElementIndex = contentIndex - 3 * widgetIndex;
        var itemScroll = _widgets[widgetIndex].GetComponentInChildren<HomeScrollItemContainer>();
        var itemElement = itemScroll.items[ElementIndex];
        return itemElement.gameObject;
    }
}
