/*
 * Scroll picker whose row widgets each hold an EquipScrollItemContainer. SetData must run first,
 * because the other methods read the stored rows. Recycled widgets are refilled through
 * UpdateWidget with a content index, and selection or equipment-state changes are sent to every
 * widget. GetRectScrollElement and ShowHelpArrow search only the live widgets, so they find only
 * content that is currently bound to a widget.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;

public class EquipScrollPicker : RSBasePicker
{
	private List<List<int>> _dataList;
	
	public void SetData(List <List<int>> dataList)
	{
		_dataList = dataList;

        if(_dataList != null && _widgets != null)
        {
            // Dragging is turned off when the row count is less than one below the number of
            // widgets.
            bool dragEnable = _dataList.Count >= (this._widgets.Length - 1);
            this.scrollView.draggablePanel.dragEnabled = dragEnable;
        }

		Reset (_dataList.Count);
        // Content height is two and a half rows less than the row count; for 5 rows of height 200
        // this gives 500.
        float contentSize = (dataList.Count - 2.5f) * this._widgets[0].height; 
        scrollView.draggablePanel.SetContentCustomSize(contentSize);		
	}

    public override void UpdateWidget(int widgetIndex, int contentIndex)
    {
        EquipScrollItemContainer container = _widgets[widgetIndex].GetComponentInChildren<EquipScrollItemContainer>();
        container.dataIndex = contentIndex;
        // Indices beyond the data, such as spare widgets at the end, show an empty row.
        if (contentIndex < _dataList.Count)
        {
            List<int> dataChank = _dataList[contentIndex];
            container.UpdateData(dataChank, contentIndex);
        }
        else
        {
            container.SetEmptyMode();
        }
    }

	public void SetSelection( int equipId)
	{
		foreach (UIWidget widget in _widgets)
		{
			EquipScrollItemContainer container = widget.GetComponentInChildren<EquipScrollItemContainer>();
			container.SetSelection( equipId);
		}
	}

    public void UpdateItemView(player.EquipmentSlotState equipSlotState)
    {
        foreach (UIWidget widget in _widgets)
        {
            EquipScrollItemContainer container = widget.GetComponentInChildren<EquipScrollItemContainer>();
            container.UpdateItemState(equipSlotState);
        }
    }

	public UIRect GetRectScrollElement(int artikulId, bool forBuy, bool forUpgrade = false)
	{
		if (_widgets == null)
		{
			return null;
		}

		for (int i = 0; i < _widgets.Length; ++i)
		{
			UIWidget widget = _widgets[i];
			EquipScrollItemContainer container = widget.GetComponentInChildren<EquipScrollItemContainer>();
			for (int j = 0; j < container.items.Count; j++)
			{
				var item = container.items[j];
				if (item.artikulData == null)
				{
					continue;
				}

				// Returns the buy button of the first item with this id, or null when a requested
				// check fails. For buying, the item must not already be owned and must be
				// affordable. For upgrading, it must be equipped, owned and upgradable.
				if (item.artikulData.id == artikulId)
				{
					int ItemCountInventory = item.artikulData.id;
					if (forBuy)
					{
						
						if (player.PlayerInventory.Get.ItemCount(ItemCountInventory) > 0)
						{
							return null;
						}
						
						if (!item.artikulData.IsHaveEnoughMoney())
						{
							return null;
						}
					}
					
					if (forUpgrade)
					{
						
						if (!player.PlayerEquipment.Get.IsEquipment(ItemCountInventory))
						{
							return null;
						}
						
						if (player.PlayerInventory.Get.ItemCount(ItemCountInventory) == 0)
						{
							return null;
						}
						
						if(!player.PlayerEquipmentGrades.IsPlayerCanUpgradeEquip(ItemCountInventory))
						{
							return null;
						}
					}
					
					return item.btnBuyNormal;
				}
			}
		}

		return null;
	}
	
	public void SetPosition(int index, bool showSelection = false) 
	{
        ResetAtIndex (_dataList.Count, index);
	}


    public void ShowHelpArrow(int index, int element)
    {

        EquipScrollItemContainer container = null;
        for (int i = 0; i < _widgets.Length; ++i)
        {
            EquipScrollItemContainer cnt = _widgets[i].GetComponentInChildren<EquipScrollItemContainer>();
            // dataIndex marks which row a recycled widget currently shows; if no widget shows that
            // row, nothing happens.
            if (cnt.dataIndex == index)
            {
                container = cnt;
                break;
            }
        }

        if (null == container) return;

        EquipScrollItem item = container.items[element];
        item.ShowHelpArrow();
    }

	public override GameObject GetItem (int contentIndex)
	{
		// Assumes three items per widget, so content index 7 maps to widget 2, item 1.
		int i = Mathf.FloorToInt ((contentIndex / 3));
		int j = contentIndex - (3 * i);

		EquipScrollItemContainer container = _widgets [i].GetComponentInChildren<EquipScrollItemContainer> ();
		EquipScrollItem item = container.items [j];

		return item.gameObject;
	}
}
