/*
 * Shows one requirement of a set as the required artikul's icon with "owned/needed" counts; a null
 * requirement hides the icon and both labels. UpdateView can be called again without new data to
 * refresh counts after a purchase.
 */
using UnityEngine;

public class CollectionRequisitSlot : MonoBehaviour
{
	public UILabel			countLabel;
	public UILabel			needLabel;
	public UITexture		itemIconTexture;

	private SetNeedData _setNeedData;

	public SetNeedData setNeedData { get { return _setNeedData; } }
	
	public void UpdateData(SetNeedData setNeedData)
	{
		_setNeedData = setNeedData;
		UpdateView();
	}

	public void UpdateView()
	{
		if (_setNeedData == null)
		{
			Enable(false);
			return;
		}
		else
		{
			Enable(true);
		}

		// value1 is used as the artikul id for both the catalogue and the inventory lookup.
		var ad = ArtikulsStorage.Get.artikul(_setNeedData.value1);
		var ud = player.PlayerInventory.Get.Artikul(_setNeedData.value1);
		itemIconTexture.mainTexture = ad.GetTexture();
		if (ud != null)
		{
			itemIconTexture.alpha = 1f;
			countLabel.text = ud.cnt.ToString();
		}
		else
		{
			itemIconTexture.alpha = 0.4f;
			countLabel.text = "0";
		}
		// Count and need labels read together, e.g. "2" and "/5" display as 2/5; a missing
		// inventory entry shows 0 at 0.4 opacity.
		needLabel.text = "/" + _setNeedData.value2;
	}
	
	private void Enable(bool enable)
	{
		RSNGUITools.SetActive(itemIconTexture.gameObject, enable);
		RSNGUITools.SetActive(countLabel.gameObject, enable);
		RSNGUITools.SetActive(needLabel.gameObject, enable);
	}
}
