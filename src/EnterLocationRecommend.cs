/*
 * Picks up to two recommended items to buy or upgrade and fills the slots with them. Item groups
 * come from the player's equipment dictionary in random key order, and each group adds items until
 * two are held. When nothing is found, the label is hidden and the container is set invisible.
 */
using UnityEngine;
using System.Collections.Generic;

public class EnterLocationRecommend : MonoBehaviour
{
	private const int ITEMS_COUNT = 2;
	
	public UIWidget reccomendContainer;
	public UILabel reccomendLabel;
	public EnterLocationRecommendSlot[] slots;
	
	
	[SerializeField] private bool _isVisible = true;
	public bool Visible 
	{
		get { return _isVisible; }
		set 
		{
			_isVisible = value;
            // Below user level 6 the container stays hidden whatever value is set, though the flag
            // still records it.
            if (player.Player.Get.GetUserLevel() < 6)
            {
                RSNGUITools.SetActive(reccomendContainer.gameObject, false);
            }
            else
            {		
			    RSNGUITools.SetActive(reccomendContainer.gameObject, _isVisible);
            }
		}
	}
	
	
	public void UpdateContent()
	{
		reccomendLabel.text = LocalizationStorage.text("enter_location_window.reccomend");
		
		Dictionary<int, List<ArtikulData>> avalibleTopArtikulsDict = player.PlayerEquipment.Get.GetDictAvalibleToBuyOrModifyTopItems();
		List<int> avalibleTopArtikulsKeys = new List<int>(avalibleTopArtikulsDict.Keys);
		List<ArtikulData> avalibleTopArtikulsForShow = new List<ArtikulData>();
		
		// Each pass removes the drawn key, so the loop ends after two items or once every group is
		// used. Example: a first group of three items fills both slots by itself.
		while(avalibleTopArtikulsForShow.Count != ITEMS_COUNT
					&& avalibleTopArtikulsKeys.Count != 0)
		{
			int rndValue = UnityEngine.Random.Range(0, avalibleTopArtikulsKeys.Count);
			List<ArtikulData> artikulsList = avalibleTopArtikulsDict[avalibleTopArtikulsKeys[rndValue]];
			for (int j = 0; j < artikulsList.Count; j++)
			{
				if(avalibleTopArtikulsForShow.Count < ITEMS_COUNT)
				{
					avalibleTopArtikulsForShow.Add(artikulsList[j]);
				}
			}
			avalibleTopArtikulsKeys.Remove(avalibleTopArtikulsKeys[rndValue]);
		}
		
		if(avalibleTopArtikulsForShow.Count == 0)
		{	
			RSNGUITools.SetActive(reccomendLabel.gameObject, false);
			Visible = false;
		}
		else
		{
			RSNGUITools.SetActive(reccomendLabel.gameObject, true);
		}

		// Slots past the chosen items get the default call, whose zero id hides them.
		for (int i = 0; i < slots.Length; i++) 
		{
			if(i < avalibleTopArtikulsForShow.Count)
			{
				slots[i].UpdateSlotData(avalibleTopArtikulsForShow[i].id, i, avalibleTopArtikulsForShow.Count);
			} 
			else 
			{
				slots[i].UpdateSlotData();
			}
		}
	}
}
