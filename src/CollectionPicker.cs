/*
 * Fills the base picker's recycled widgets with rows of sets, where each row is a list of SetData.
 * SetData stores the rows and resets the picker, which then calls UpdateWidget to fill each
 * widget's container by row index. Selection and single-set refreshes go to every widget's
 * container.
 */
using UnityEngine;
using System.Collections.Generic;

public class CollectionPicker: RSBasePicker
{
	private List<List<SetData>> _dataList;

	public CollectionPicker()
	{
	}
	
	public void SetData(List<List<SetData>> dataList)
	{
		_dataList = dataList;
		itemCount = _dataList.Count;
		if ((_dataList != null) && (_widgets != null))
		{
			// Dragging turns on once the row count reaches one less than the widget count: with 5
			// widgets, 4 rows can be dragged but 3 cannot.
			bool dragEnabled = _dataList.Count >= _widgets.Length - 1;
			scrollView.draggablePanel.dragEnabled = dragEnabled;
		}
		Reset(_dataList.Count);
	}
	
	override public void UpdateWidget(int widgetIndex, int contentIndex)
	{
		CollectionScrollItemContainer container;
		container = _widgets[widgetIndex].GetComponentInChildren<CollectionScrollItemContainer>();
		
		// Widgets past the last row are shown in empty mode.
		if (contentIndex < _dataList.Count)
		{
			container.UpdateData(_dataList[contentIndex], contentIndex);
		}
		else
		{
			container.SetEmptyMode();
		}
	}
	
	public void SetSelection(SetData setData)
	{
		foreach (UIWidget widget in _widgets)
		{
			CollectionScrollItemContainer container = widget.GetComponentInChildren<CollectionScrollItemContainer>();
			container.SetSelection(setData);
		}
	}
	
	public void UpdateItem(int setId)
	{
		foreach (UIWidget widget in _widgets)
		{
			CollectionScrollItemContainer container = widget.GetComponentInChildren<CollectionScrollItemContainer>();
			container.UpdateItem(setId);
		}
	}
	
	public void SetPosition(int index)
	{
		// Clamps the index into the row range, so index 9 with 4 rows opens at row 3.
		ResetAtIndex(_dataList.Count, Mathf.Clamp(index, 0, _dataList.Count - 1));
	}
}
