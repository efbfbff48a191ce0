/*
 * Root of the run-screen HUD. It caches RunMissionInfo and updates it every frame, and pulls the
 * frame inward on Android TV. It opens the pause window from the pause button, or when the app
 * loses focus or is paused.
 */
using evbenia;
using evbenia.plugins;

using UnityEngine;

public class RunHUD : MonoBehaviour {
	public UIWidget TVFrame;
	public	UIWidget	HelpFrame;
	public	UILabel		HelpFrameLabel;

	private RunMissionInfo _missionInfo;
	
	public bool menuOpened;

	void Awake() {
		_missionInfo = gameObject.GetComponent<RunMissionInfo>();
		GameManager.Get.SwitchFonts(gameObject);
	}

	void Start() {
		if (DeviceInfo.Get.IsAndroidTV) {
			OnStartTV();
		}
	}

	void OnStartTV() {
		// Each anchor is moved inward by the TV indent: positive on the bottom and left, negative
		// on the top and right.
		TVFrame.bottomAnchor.absolute = DeviceInfo.TVVerticalIndent;
		TVFrame.topAnchor.absolute = - DeviceInfo.TVVerticalIndent;
		TVFrame.leftAnchor.absolute = DeviceInfo.TVHorizontalIndent;
		TVFrame.rightAnchor.absolute = - DeviceInfo.TVHorizontalIndent;
	}

	public void OnBtnScreenshotClicked() {
		AudioManager.Play("InterfaceAudioButtonClick");
	}
	
	public void OnBtnPauseClicked() {
		AudioManager.Play("InterfaceAudioButtonClick");
		RunWndPauseBuy.Show(false, true, true, false);
	}

	public	void	OnRuneStoneClick() {
	}

	void OnApplicationFocus(bool focusStatus) {
		// The Get checks skip the pause window when it or the cheat panel already exists, and an
		// inactive HUD never opens it.
		if (gameObject.activeSelf && !focusStatus && RunWndPauseBuy.Get == null && CheatPanel.Get == null) {
			RunWndPauseBuy.Show(false, true, true, false);
		}
	}

	void OnApplicationPause(bool pauseStatus) {
		if (gameObject.activeSelf && pauseStatus && RunWndPauseBuy.Get == null && CheatPanel.Get == null) {
			RunWndPauseBuy.Show(false, true, true, false);
		}
	}

	void Update() {
		_missionInfo.UpdateMission();
	}
}
