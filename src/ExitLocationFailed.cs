/*
 * Shows or hides the mission-failed panel and fills its localized texts.
 */
using UnityEngine;
using evbenia.plugins;

public class ExitLocationFailed : MonoBehaviour
{
	private bool _isVisible = true;
	public UIWidget missionFailed;
	public UIWidget additiveBackground;
	public UILabel YouLoseLabel;
	public UILabel ContinueLabel;
	public UILabel HelpPlay;

	public bool Visible
	{
		get
		{
			return _isVisible;
		}
		
		set
		{
			_isVisible = value;
			RSNGUITools.SetActive(missionFailed.gameObject, _isVisible);
			bool showHelp = _isVisible && DeviceInfo.Get.IsAndroidTV;
			// The help label is off when the panel shows on Android TV or on Steam; the additive
			// background is off only in the Android TV case.
			RSNGUITools.SetActive(HelpPlay.gameObject, !( showHelp || evbenia.GameInfo.Get.platformId.Equals(evbenia.PLATFOM_TYPE.STEAM)));
			RSNGUITools.SetActive(additiveBackground.gameObject,!showHelp);
			if (_isVisible)
			{
				YouLoseLabel.text = LocalizationStorage.text("exit_location_window.you_lose");
				HelpPlay.text = LocalizationStorage.text("exit_location_window.help_play");
				ContinueLabel.text = LocalizationStorage.text("exit_location_window.tap_anywhere_fail");
			}
		}
	}

	public void SetPVPMode(bool isPVP)
	{
		// Only hides the help label. False leaves it as it is, and a later Visible set can turn it
		// back on.
		if (isPVP)
		{
			RSNGUITools.SetActive (HelpPlay.gameObject, false);
		}
	}
}
