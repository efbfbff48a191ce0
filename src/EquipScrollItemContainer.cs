/*
 * Fans one row of equipment ids out to the row's item views, blanks slots past the end of the
 * data, and passes selection and slot-state changes to every item.
 */
using UnityEngine;
using System.Collections.Generic;

public class EquipScrollItemContainer : MonoBehaviour
{
	public List<EquipScrollItem> items;
	public int dataIndex;
	
	public void UpdateData( List<int> dataList ,int widgetIndex)
	{
		for (int i=0;i<items.Count;i++)
		{
			if (i<dataList.Count)
				items[i].UpdateData(dataList[i]);
			else
				items[i].SetEmptyMode(true);
			// Every item, filled or blank, gets the row's content index.
			items[i].setItemIndex(widgetIndex);
		}
	}

	public void SetSelection( int equipId)
	{
		for (int i=0;i<items.Count;i++)
		{
			items[i].SetSelection(equipId);
		}
	}

	public void SetEmptyMode()
	{
		for (int i=0;i<items.Count;i++)
		{
			items[i].SetEmptyMode(true);
		}
	}

	public void UpdateItemState(player.EquipmentSlotState equipSlotState)
	{
		foreach (EquipScrollItem item in items)
		{
			// Only items showing the changed slot are touched: the item whose equipId matches gets
			// the new state, and the others in that slot get null.
			if (item.equipSlotData != null && item.equipSlotData.slotId == equipSlotState.slotId)
			if (item.equipId == equipSlotState.equipmentId)
			{
				item.UpdateEquipState(equipSlotState);
			}
			else
			{
				item.UpdateEquipState(null);
			}
		}
	}
}
