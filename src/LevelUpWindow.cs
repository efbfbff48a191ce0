using UnityEngine;
using evbenia;
using player;

/// <summary>
/// Congratulates the player on a new level; the buttons shown follow LevelUpWindowState.
/// </summary>
public class LevelUpWindow : BaseWindow2
{
	public UILabel titleLabel;

	public UILabel levelLabel;

	public GameObject btnOk;

	public GameObject btnShare;

	public GameObject btnShop;

	private LevelUpWindowState _state;

	public static void Show(object data, LevelUpWindowState state)
	{
		LevelUpWindow window = LoadUI("LevelUpWindow") as LevelUpWindow;
		window._state = state;
		window.windowParams.layer = 2;
		window.Show(data);
	}

	public override void OnShow(object userData)
	{
		base.OnShow(userData);

		titleLabel.text = LocalizationStorage.text("levelup.title");
		levelLabel.text = Player.Get.GetUserLevel().ToString();

		RSNGUITools.SetActive(btnOk, _state != LevelUpWindowState.WITHOUT_BUTTONS);
		RSNGUITools.SetActive(btnShare, _state != LevelUpWindowState.WITHOUT_BUTTONS);
		RSNGUITools.SetActive(btnShop, _state == LevelUpWindowState.THREE_BUTTONS);
	}

	/// <summary>
	/// The congratulation closed brings the dialogs and offers of the new level.
	/// </summary>
	public override void OnHide()
	{
		base.OnHide();
		Release();
		EventManager.Get.FireEvent(EngineEvent.NEWQUEST_LEVEL_DIALOG, new EventData(Player.Get.GetUserLevel()));
	}

	public void OnOkClick()
	{
		Hide();
	}
}
