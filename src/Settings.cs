/*
 * Each click handler flips or steps one PlayerSettings value and then redraws every label, so the
 * labels always show the stored values. ShowWindow loads the window prefab, sets its layer and
 * shows it, and OnHide releases it once hidden.
 */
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

	public UILabel musicVolumeLabel;

	public UILabel soundVolumeLabel;

	public UILabel scoreLabel;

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
		// Released only after base.OnHide has run.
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

	public void OnMusicVolumeClick()
	{
		PlayerSettings.MusicVolume = NextVolume(PlayerSettings.MusicVolume);
		UpdateLabels();
	}

	public void OnSoundVolumeClick()
	{
		PlayerSettings.SoundVolume = NextVolume(PlayerSettings.SoundVolume);
		UpdateLabels();
	}

	public void OnScoreClick()
	{
		PlayerSettings.IsScoreOn = !PlayerSettings.IsScoreOn;
		UpdateLabels();
	}

	/// <summary>
	/// Each click lowers the volume a quarter; after silence it starts again from full.
	/// </summary>
	private static float NextVolume(float volume)
	{
		// Steps 1, 0.75, 0.5, 0.25, 0 and then back to 1; a value such as 0.1 drops to 0 instead
		// of going below it.
		return volume <= 0f ? 1f : Mathf.Max(0f, volume - 0.25f);
	}

	public void OnCloseClick()
	{
		Hide();
	}

	private void UpdateLabels()
	{
		// Only the setting name is localized; ": on" and ": off" are appended as they are.
		musicLabel.text = LocalizationStorage.text("settings.music") + (PlayerSettings.IsMusicOn ? ": on" : ": off");
		soundLabel.text = LocalizationStorage.text("settings.sound") + (PlayerSettings.IsSoundOn ? ": on" : ": off");
		maskLabel.text = LocalizationStorage.text("settings.mask") + (PlayerSettings.IsMaskOn ? ": on" : ": off");
		bloodLabel.text = LocalizationStorage.text("settings.blood") + (PlayerSettings.IsBloodOn ? ": on" : ": off");
		// The stored 0–1 volume is shown as a rounded percent: 0.75 shows as 75%.
		musicVolumeLabel.text = LocalizationStorage.text("settings.music_volume") + ": " + Mathf.RoundToInt(PlayerSettings.MusicVolume * 100f) + "%";
		soundVolumeLabel.text = LocalizationStorage.text("settings.sound_volume") + ": " + Mathf.RoundToInt(PlayerSettings.SoundVolume * 100f) + "%";
		scoreLabel.text = LocalizationStorage.text("settings.score") + (PlayerSettings.IsScoreOn ? ": on" : ": off");
	}
}
