/*
 * Fills one row of ShopInventoryItem slots from a list of ids and forwards selection, state and
 * empty-mode changes to that row's slots.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class ShopScrollItemContainer : MonoBehaviour {


	public List<ShopInventoryItem> items;
	public int dataIndex = 0;

	/// <summary>
	/// Slots past the end of dataList go empty; every slot, filled or not, gets widgetIndex as its
	/// item index.
	/// </summary>
	public void UpdateData( List<int> dataList, int widgetIndex  ) {


		for (var i = 0 ; i < items.Count; i++ ) {

			if( i < dataList.Count ) {
				items[i].UpdateView( dataList[i]);


			} else {

				items[ i].SetEmptyMode(true);
			}
			items[i].setItemIndex( widgetIndex );

		}

	}

	public void SetSelection(int id){
		for (var i = 0 ; i < items.Count; i++ ) {

			var item_script =  items[i];
			item_script.SetSelection( id );

		}


	}

	/// <summary>
	/// Refreshes only slots whose artikulData.id or pktArtikulId equals id; slots with no artikul
	/// are skipped.
	/// </summary>
	public void UpdateItemState( int id ){

		for (var i = 0 ; i < items.Count; i++ ) {

			var item_script =  items[i];
			if (item_script.artikulData != null)
				if (item_script.artikulData.id == id || item_script.artikulData.pktArtikulId == id)
					item_script.UpdateState ();

		}
	}

	public void SetEmptyMode(){

		for (var i = 0 ; i < items.Count; i++ ) {

			var item_script =  items[i];
			item_script.SetEmptyMode(true);
		}

	}

}
