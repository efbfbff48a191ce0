/*
 * Shows one collection set as a cell in the collection window's scroll list. UpdateData stores the
 * set and redraws it through UpdateView. UpdateView fills the title and icon, colours the status
 * tape and the per-item indicators from the player's collections and inventory, and shows the lens
 * frame when the set equals CollectionWindow.currentSetData. Clicks, and selection on Android TV,
 * report the set back to the collection window.
 */
using UnityEngine;
using System.Collections.Generic;

public class CollectionScrollItem : MonoBehaviour {
	public CollectionWindow collectionWindow;
	public UILabel           titleLabel;
	public UITexture         itemIconTexture;
	public UISprite          tapeSprite;
	public UILabel           tapeText;
	public UISprite          lensFrame;
	public List<UISprite>    itemIndicators;
	
	const string INDICATOR_SPRITE_NAME_YELLOW      = "collection_item_indicator_2";
	const string INDICATOR_SPRITE_NAME_EMPTY       = "collection_item_indicator-0";
	const string INDICATOR_SPRITE_NAME_RED         = "collection_item_indicator-1";
	const string INDICATOR_SPRITE_NAME_GREEN       = "collection_item_indicator-3";
	
	const string STATUS_TAPE_SPRITE_NAME_GREEN     = "collection_item_green_tape";
	const string STATUS_TAPE_SPRITE_NAME_YELOOW    = "collection_item_yellow_tape";
	
	/// <summary>
	/// Null until UpdateData is called, and a null set makes the cell invisible.
	/// </summary>
	public SetData setData {get{return _setData;}}
	SetData _setData;
	ArtikulData _artData;
	
	FrameSelection _frameSelection;
	/// <summary>
	/// Position of this cell in the scroll picker, set through setItemIndex and passed to
	/// ScrollOnItemSelect. It is 0 until set.
	/// </summary>
	int _itemIndex = 0;
	/// <summary>
	/// FrameSelection is optional, and every use of it is null-checked, so calls made before Start
	/// simply skip it.
	/// </summary>
	void Start()
	{
		_frameSelection = GetComponent<FrameSelection>();
	}
	
	public void UpdateData(SetData setData)
	{
		_setData = setData;
		UpdateView();
	}
	
	public void UpdateView()
	{
		// A null set hides the cell by alpha only; the object stays active and keeps its old
		// labels and indicators.
		if (_setData == null){
			GetComponent<UISprite>().alpha = 0;
			return;
		}
		
		GetComponent<UISprite>().alpha = 1;
		if(_frameSelection != null)
			_frameSelection.enabled = true;
		titleLabel.text = _setData.title;
		_artData        = ArtikulsStorage.Get.artikul(_setData.artikulId);
		itemIconTexture.mainTexture = _artData.GetTexture();
		UpdateSatus();
		SetSelection(CollectionWindow.currentSetData);
	}
	
	/// <summary>
	/// One colour is chosen for the whole set. It is green when the set is chargeable and
	/// CheckSetNeeds passes, yellow when chargeable but the check fails, and red when not
	/// chargeable, in which case the tape is hidden.
	/// </summary>
	void UpdateSatus()
	{
		string itemIndpicatorSptiteName = INDICATOR_SPRITE_NAME_EMPTY;

		if(player.PlayerCollections.Get.IsChargable(_setData.id))
		{
			if(player.PlayerCollections.Get.CheckSetNeeds(_setData.id))
			{	
				itemIndpicatorSptiteName = INDICATOR_SPRITE_NAME_GREEN;
				tapeText.text = LocalizationStorage.text("collection.can_charge");
				tapeSprite.spriteName = STATUS_TAPE_SPRITE_NAME_GREEN;
				RSNGUITools.SetActive(tapeSprite.gameObject, true);
			}
			else 
			{
				itemIndpicatorSptiteName = INDICATOR_SPRITE_NAME_YELLOW;
				tapeText.text = LocalizationStorage.text("collection.need_requisits");
				tapeSprite.spriteName = STATUS_TAPE_SPRITE_NAME_YELOOW;
				RSNGUITools.SetActive(tapeSprite.gameObject, true);
			}
		}
		else
		{
			itemIndpicatorSptiteName = INDICATOR_SPRITE_NAME_RED;
			RSNGUITools.SetActive(tapeSprite.gameObject, false);
		}
		int execPos = 0;
		List<ArtikulData> set = ArtikulsStorage.Get.artikulsBySet(_setData.id);
		if(set != null)
		{
			if(set.Count > 5) 
			{
				Debug.LogError("Invalid Collection Items Count. SetId:"+_setData.id+" cnt:"+set.Count);
			}
			
			// Owned items are packed to the front. For four items of which the player owns the
			// first and third, indicators 0 and 1 get the status colour and 2 and 3 are set empty.
			for(int i = 0; i < set.Count; i++)
			{
				UserArtikulData ua = player.PlayerInventory.Get.Artikul(set[i].id);
				if(ua != null)
				{
					itemIndicators[execPos].spriteName = itemIndpicatorSptiteName;
					execPos ++;		
				}
			}
			
			// Only indicators below set.Count are reset. Later indicators, and all of them when
			// set is null, keep their previous sprite.
			for(int i = execPos; i < set.Count; i++)
				itemIndicators[i].spriteName = INDICATOR_SPRITE_NAME_EMPTY;
		}
	}
	
	/// <summary>
	/// Sets are compared by reference. On Android TV the matching cell also becomes the window's
	/// start object and the focused NGUI object.
	/// </summary>
	public void SetSelection(SetData setData)
	{
		bool flag = _setData == setData;
		RSNGUITools.SetActive(lensFrame.gameObject, flag);
		
		if(flag && evbenia.plugins.DeviceInfo.Get.IsAndroidTV)
		{
			CollectionWindow.Get.StartSelectedObject = this.gameObject;
			UICamera.selectedObject = this.gameObject;
		}
	}
	
    public void OnClick() {
		collectionWindow.OnSelectCollection(_setData);
    }
	
	/// <summary>
	/// Empty mode hides the cell by alpha and turns frame selection off, and leaving it restores
	/// both.
	/// </summary>
	public void SetEmptyMode(bool isEmpty)
	{
		if(_frameSelection != null)
			_frameSelection.enabled = !isEmpty;
		
		
		GetComponent<UISprite>().alpha = isEmpty?0:1;		
	}
	
	/// <summary>
	/// NGUI selection callback. On Android TV a focused cell scrolls the picker to its index and
	/// selects its set, just as a click would.
	/// </summary>
	void OnSelect(bool isSelected)
	{
		if(!evbenia.plugins.DeviceInfo.Get.IsAndroidTV)
			return;
		
		if(isSelected)
		{
			CollectionWindow.Get.scrollPicker.ScrollOnItemSelect(this.transform, _itemIndex);
			collectionWindow.OnSelectCollection(_setData);
		}
	}
	
	public void setItemIndex(int index)
	{
		_itemIndex = index;
	}
}
