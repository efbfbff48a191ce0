/*
 * Shows one recommended item in a slot, either for purchase or for upgrade, and places the slot in
 * a centred row. UpdateSlotData hides the slot for id zero, for an unknown artikul, or for an
 * owned artikul with no next grade. Otherwise it picks buy mode for an unowned item and upgrade
 * mode for an owned one. OnBuyClick opens the equipment window for the stored id.
 */
using UnityEngine;

public class EnterLocationRecommendSlot : MonoBehaviour
{
	public UITexture slotItem;
	public UIButton slotButton;
	public UILabel slotLabel;
	public UISprite slotLabelIcon;
	
	public int size = 280;
	
	private int _artikulId;
	
	public void UpdateSlotData(int artikulId = 0, int position = -1, int count = -1)
	{
		_artikulId = artikulId;
		
		if(artikulId == 0)
		{
			RSNGUITools.SetActive(gameObject, false);
			return;
		}
		
		ArtikulData artikulData = ArtikulsStorage.Get.artikul(artikulId);
		if(artikulData == null)
		{
			RSNGUITools.SetActive(gameObject, false);
			return;
		}
		
		ArtikulGrade nextArtikulGrade = null;
		UserArtikulData userArtikulData = UserArtikulsStorage.Get.GetArtikul(artikulId);
		if(userArtikulData != null)
		{
			nextArtikulGrade = player.PlayerEquipmentGrades.GetNextGradeData(artikulId);
			if(nextArtikulGrade == null)
			{
				RSNGUITools.SetActive(gameObject, false);
				return;
			}
		}
		
		RSNGUITools.SetActive(gameObject, true);
		
		if(userArtikulData == null)
		{
			SetBuyMode(artikulData);
		} 
		else 
		{
			SetUpgradeMode(artikulData, nextArtikulGrade);
		}
		
		// Centres count slots spaced by size, with integer division halving size first. Example:
		// with size 280 and count 2, positions 0 and 1 land at x -140 and 140.
		this.gameObject.transform.localPosition = new Vector3((-(size/2*(count-1)) + size * (position)), 0f, 0f);
	}
	
	public void OnBuyClick()
	{
		AudioManager.Play("InterfaceAudioButtonClick");
		
		EquipmentWindow.Show(_artikulId, true);
	}
	
	
	private void SetBuyMode(ArtikulData artikulData)
	{
		slotItem.mainTexture = artikulData.GetTexture();
		
		// The tween target's sprite is set directly as well as the button's state sprites.
		slotButton.tweenTarget.GetComponent<UISprite>().spriteName = "btn_green_small-0";
		
		slotButton.normalSprite = "btn_green_small-0";
		slotButton.hoverSprite = "btn_green_small-0";
		slotButton.pressedSprite = "btn_green_small-1";
		slotButton.disabledSprite = "btn_green_small-0";
		
		slotLabel.text = LocalizationStorage.text("enter_location_window.buy");
        // Price type 2 shows the ruby icon and any other the gold icon; MakePixelPerfect then
        // resizes the sprite to the new art.
        if (artikulData.priceType == 2)
		{
			slotLabelIcon.spriteName = "icon_ruby_small";
		} else {
			slotLabelIcon.spriteName = "icon_gold_small";
		}
		
		slotLabelIcon.MakePixelPerfect();
	}
	
	private void SetUpgradeMode(ArtikulData artikulData, ArtikulGrade artikulGrade)
	{
		slotItem.mainTexture = artikulData.GetTexture();
		
		slotButton.tweenTarget.GetComponent<UISprite>().spriteName = "btn_blue_small-0";
		
		slotButton.normalSprite = "btn_blue_small-0";
		slotButton.hoverSprite = "btn_blue_small-0";
		slotButton.pressedSprite = "btn_blue_small-1";
		slotButton.disabledSprite = "btn_blue_small-0";
		
		slotLabel.text = LocalizationStorage.text("enter_location_window.upgrade");
        // Upgrade mode takes the icon from the next grade's money type rather than from the
        // artikul's price type.
        if (artikulGrade.moneyType == 2)
		{
			slotLabelIcon.spriteName = "icon_ruby_small";
		} else {
			slotLabelIcon.spriteName = "icon_gold_small";
		}
		
		slotLabelIcon.MakePixelPerfect();
	}
}
