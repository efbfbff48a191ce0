using UnityEngine;
using player;

/// <summary>
/// The settings window: music and sound switches and volumes, and the other player switches.
/// </summary>
public class Settings : BaseWindow2
{
	public UILabel musicLabel;

	public UILabel soundLabel;

	public UILabel maskLabel;

	public UILabel bloodLabel;

	public static void ShowWindow()
	{
		Settings window = LoadUI("Settings") as Settings;
		window.windowParams.layer = 2;
		window.Show();
	}

	public override void OnShow(object userData)
	{
		base.OnShow(userData);
		UpdateLabels();
	}

	public override void OnHide()
	{
		base.OnHide();
		Release();
	}

	public void OnMusicClick()
	{
		PlayerSettings.IsMusicOn = !PlayerSettings.IsMusicOn;
		UpdateLabels();
	}

	public void OnSoundClick()
	{
		PlayerSettings.IsSoundOn = !PlayerSettings.IsSoundOn;
		UpdateLabels();
	}

	public void OnMaskClick()
	{
		PlayerSettings.IsMaskOn = !PlayerSettings.IsMaskOn;
		UpdateLabels();
	}

	public void OnBloodClick()
	{
		PlayerSettings.IsBloodOn = !PlayerSettings.IsBloodOn;
		UpdateLabels();
	}

	public void OnCloseClick()
	{
		Hide();
	}

	private void UpdateLabels()
	{
		musicLabel.text = LocalizationStorage.text("settings.music") + (PlayerSettings.IsMusicOn ? ": on" : ": off");
		soundLabel.text = LocalizationStorage.text("settings.sound") + (PlayerSettings.IsSoundOn ? ": on" : ": off");
		maskLabel.text = LocalizationStorage.text("settings.mask") + (PlayerSettings.IsMaskOn ? ": on" : ": off");
		bloodLabel.text = LocalizationStorage.text("settings.blood") + (PlayerSettings.IsBloodOn ? ": on" : ": off");
	}
}
