/*
 * Scrolls a list of rows, each a list of ids, through the base picker's reused widgets, each
 * carrying a ShopScrollItemContainer. UpdateWidget binds a widget to a row index and records it in
 * dataIndex, and SetData must run before the other methods because they read _dataList.
 */
using UnityEngine;
using System.Collections.Generic;


public class ShopScrollPicker : RSBasePicker {

	List<List<int>> _dataList;

	public void SetData(List<List<int>> dataList ) {
		_dataList = dataList;

		itemCount = _dataList.Count;
		if( _dataList != null && _widgets != null) {
			// Dragging is turned off when there are fewer rows than widgets minus one.
			if( _dataList.Count < _widgets.Length-1 ) {
				scrollView.draggablePanel.dragEnabled = false;
			} else
				scrollView.draggablePanel.dragEnabled = true;
		}
		Reset( _dataList.Count );

		// Content length is the row count less 2.5 rows: 10 rows of height 100 give 750.
		float scrollSize =  ( dataList.Count - 2.5f )* _widgets[0].height;
		scrollView.draggablePanel.SetContentCustomSize(scrollSize);
	}

	public override void UpdateWidget(int widgetIndex, int contentIndex) {


		var container = _widgets[widgetIndex].GetComponentInChildren<ShopScrollItemContainer>();
		container.dataIndex = contentIndex;

		// Indices past the last row show empty slots.
		if( contentIndex < _dataList.Count) {

			container.UpdateData( _dataList[ contentIndex ], contentIndex );
		}else {
			container.SetEmptyMode();
		}

	}


	public void SetSelection(int id){
		for (var i = 0 ; i < _widgets.Length; i++ ) {


			var widget = _widgets[i];

			var container = widget.GetComponentInChildren<ShopScrollItemContainer>();
			container.SetSelection( id );


		}
	}

	public void SetPosition( int index ) {
		// The index is clamped to the range of existing rows before repositioning.
		ResetAtIndex( _dataList.Count ,Mathf.Clamp( index, 0, _dataList.Count -1));
	}

	/// <summary>
	/// Does nothing when no widget currently shows row index; otherwise shows the arrow on the
	/// first slot holding artikulId.
	/// </summary>
	public void ShowHelpArrow( int index, int artikulId ) {
		ShopScrollItemContainer container = null;
		for (var i = 0; i < _widgets.Length; i++) {
			
			var widget = _widgets [i];
			var tmp = widget.GetComponentInChildren<ShopScrollItemContainer>();

			if(tmp.dataIndex == index) {
				container = tmp;
				break;
			}
		}

		if(container == null)
			return;

		for (int i = 0; i < container.items.Count; i++) {
			if(container.items[i].artikulData.id == artikulId) {
				container.items[i].ShowHelpArrow();
				return;
			}
		}
	}

	public void UpdateItemView( int id ){
		for (var i = 0 ; i < _widgets.Length; i++ ) {

			var widget = _widgets[i];

			var container = widget.GetComponentInChildren<ShopScrollItemContainer>();
			if( container != null )
				container.UpdateItemState( id );
		}
	}

}
