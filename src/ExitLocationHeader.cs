/*
 * Shows the location's mastery tier as a shield sprite, a localized tier title and a percentage
 * bar. The tier is clamped to 1–5. A full bar below tier 5 is shown as the next tier at 0%, and
 * tier 5 always shows 100%. Visible toggles only the header object.
 */
using UnityEngine;
using System.Collections.Generic;

public class ExitLocationHeader : MonoBehaviour
{
	public UISprite				header;
	public UISprite				progressSprite;
	public UILabel 				progressLabel;

	public UISprite				shieldSprite;
	public UILabel				shieldLabel;
	public List< UISprite >		stars;
	
	private bool _isVisible = true;
	public bool Visible
	{
		get { return _isVisible; }
		set
		{
			_isVisible = value;
			RSNGUITools.SetActive(header.gameObject, _isVisible);
		}
	}

	public void UpdateHeader(int locationId, int levelId)
	{
		int masterLocation = EnterLocationScreenController.instance.GetLevelMasterLocation(locationId);
		masterLocation = Mathf.Clamp(masterLocation, 1, 5);

		int masteryProgress = EnterLocationScreenController.instance.GetMasteryProgressForLocationOnExit(locationId, masterLocation);
		// Example: tier 2 at 100% is displayed as tier 3 at 0%; tier 5 is excluded so it never
		// rises past the last shield.
		if (masteryProgress >= 100 && masterLocation < 5)
		{
			masterLocation++;
			masteryProgress = 0;
		}

		if (masterLocation == 5)
		{
			masteryProgress = 100;
		}

		shieldSprite.spriteName = string.Format("master_shield_{0}", masterLocation);
		shieldSprite.MakePixelPerfect();

		// No default case is needed because the clamp above keeps the tier within 1–5.
		switch (masterLocation)
		{
		case 1: shieldLabel.text = LocalizationStorage.text("enter_location_window.mastery_1"); break;
		case 2: shieldLabel.text = LocalizationStorage.text("enter_location_window.mastery_2"); break;
		case 3: shieldLabel.text = LocalizationStorage.text("enter_location_window.mastery_3"); break;
		case 4: shieldLabel.text = LocalizationStorage.text("enter_location_window.mastery_4"); break;
		case 5: shieldLabel.text = LocalizationStorage.text("enter_location_window.mastery_5"); break;
		}

		// fillAmount takes 0–1, so a progress of 45 becomes 0.45.
		progressSprite.fillAmount	= masteryProgress * 0.01f;
		progressLabel.text			= string.Format("{0}%", masteryProgress);
	}
}
