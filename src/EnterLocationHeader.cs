/*
 * Fills the header of the enter-location window with the location title, a colour and icon picked
 * from the quest, and the mastery shield with its progress bar. UpdateHeader does all of this from
 * three ids, and Start only adjusts the layout once for Android TV.
 */
using System.Collections.Generic;
using evbenia.plugins;
using UnityEngine;

public class EnterLocationHeader : MonoBehaviour {
	public UISprite header;
	public UISprite headerBg;
	public UISprite headerIcon;
	public UILabel headerLabel;
	public UISprite progressSprite;
	public UILabel progressLabel;
	public UISprite shieldSprite;
	public UILabel shieldLabel;
	public List<UISprite> stars;
	
	private bool _isVisible = true;

	/// <summary>
	/// Setting this shows or hides the whole header object, not only the stored flag.
	/// </summary>
	public bool Visible
	{
		get 
		{
			return _isVisible;
		}
		set 
		{
			_isVisible = value;
			RSNGUITools.SetActive(header.gameObject, _isVisible);
		}
	}

	/// <summary>
	/// On Android TV both anchors move by the same indent, so the header shifts while keeping its
	/// height.
	/// </summary>
	void Start()
	{
		if (DeviceInfo.Get.IsAndroidTV) 
		{
			header.topAnchor.absolute -= DeviceInfo.TVVerticalIndent;
			header.bottomAnchor.absolute -= DeviceInfo.TVVerticalIndent;
		}
	}
	
	/// <summary>
	/// Grows the background by the label's width change. For example, a title going from 120 to 150
	/// pixels widens the background by 30.
	/// </summary>
	public void UpdateHeader(int questId , int locationId, int levelId)
	{
		int oldWidthHeaderLabel = headerLabel.width;
		headerLabel.text = EnterLocationScreenController.instance.GetLocationTitle(locationId);
		
		int newWitdhHeaderLabel = headerLabel.width;
		headerBg.width += (newWitdhHeaderLabel - oldWidthHeaderLabel);
		QuestData quest = QuestsStorage.Get.getQuest(questId);

		// Difficulty 1 wins over type 2, so a hard quest of type 2 still gets the orange skull
		// header.
		if (quest.difficulty == 1)
		{
			headerBg.spriteName = "header_orange";
			headerBg.MakePixelPerfect();
			headerIcon.spriteName = "header_icon_skull";		
		}
		else if (quest.type == 2)
		{	
			headerBg.spriteName = "header_yellow";
			headerBg.MakePixelPerfect();
			headerIcon.spriteName = "header_icon_exclamation";		
		}
		else
		{
			headerBg.spriteName = "header_blue";
			headerBg.MakePixelPerfect();
			headerIcon.spriteName = "header_icon_coin";
		}

		int mastery = EnterLocationScreenController.instance.GetLevelMasterLocation(locationId);
		// The level is clamped to 0–5 so it always matches an existing master_shield_N sprite
		// name.
		mastery = Mathf.Clamp(mastery, 0, 5);			
				
		int progress = EnterLocationScreenController.instance.GetMasteryProgressForLocation(locationId, mastery);

		// At the top level the bar always shows full, whatever progress the controller returned.
		if (mastery == 5)
		{
			progress = 100;
		}

		shieldSprite.spriteName = string.Format("master_shield_{0}", mastery);
		shieldSprite.MakePixelPerfect();
		// Only levels 1 to 5 set a label, so at level 0 the shield label keeps its previous text.
		switch (mastery)
		{			
			case 1:
				{
					shieldLabel.text = LocalizationStorage.text("enter_location_window.mastery_1");
					break;
				}
			case 2:
				{
					shieldLabel.text = LocalizationStorage.text("enter_location_window.mastery_2");
					break;
				}
			case 3:
				{
					shieldLabel.text = LocalizationStorage.text("enter_location_window.mastery_3");
					break;
				}
			case 4:
				{ 
					shieldLabel.text = LocalizationStorage.text("enter_location_window.mastery_4");
					break;
				}
			case 5:
				{
					shieldLabel.text = LocalizationStorage.text("enter_location_window.mastery_5");
					break;
				}
		}

		// Progress is a percentage, so 42 gives a fill of 0.42 and the text "42%".
		progressSprite.fillAmount = progress * 0.01f;
		progressLabel.text = string.Format("{0}%", progress);
	}
}
