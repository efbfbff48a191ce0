/*
 * Shows a bonus item's icon and amount, and opens the item info window for it on request. The
 * picker for these items accepts data but fills no widgets.
 */
using UnityEngine;
using System.Collections.Generic;

public class CollectionRewardScrollItem : MonoBehaviour
{
	public UITexture iconTexture;
	public UILabel label;
	
	private int artikulId;
	
	public void UpdateData(BonusItemData bonusItemData)
	{
		artikulId = bonusItemData.GetArtikulId();
		iconTexture.mainTexture = bonusItemData.GetTexture();
		label.text = bonusItemData.value1.ToString();		
	}
	
	public void OnShowInfo()
	{
		// Only positive ids open the info window.
		if (artikulId > 0) 
		{
			InfoWindowParameters.itemInfoParamaters.value1 = artikulId;
			InfoWindow.Show(InfoWindowParameters.itemInfoParamaters);
		}
	}
}

public class RewardPicker: RSBasePicker
{	
	public RewardPicker()
	{
	}
	
	public void SetData(List<BonusItemData> dataList)
	{
	}
	
	override public void UpdateWidget(int widgetIndex, int contentIndex)
	{
	}
}
