/*
 * A name-entry window shown before PvP: ShowWindow loads the "EnterNamePvP" UI only while no
 * instance is registered, and OnShow registers it and fills the labels, the empty focused input
 * and the NPC image. OnHide clears the static instance so a later ShowWindow can open it again.
 * The OK button passes the input to the player's name change, and only on success hides the window
 * and forwards to the map HUD's PvP button handler.
 */
using UnityEngine;
using evbenia.plugins;
using player;

public class EnterPvPNameWindow : BaseWindow2
{
	public UILabel  title;
	public UILabel  description;
	public UILabel  buttonLabel;
	public UIInput  inputName;
	
	public UITexture npcHolder;
	
	public GameObject okButton;
	
	private static EnterPvPNameWindow _instance;
	public static EnterPvPNameWindow Get
	{
		get { return _instance; }
	}
	
	public static void ShowWindow()
	{
		if (_instance != null) return;
		
		EnterPvPNameWindow window = BaseWindow2.LoadUI("EnterNamePvP") as EnterPvPNameWindow;
		window.windowParams.layer = 2;
		window.Show(null);
	}
	
	/// <summary>
	/// Used as the NGUI input validator, where returning '\0' drops the typed character; only Latin
	/// letters, digits and the two Cyrillic letter ranges get through.
	/// </summary>
	private char ValidateNamePlayer(string text, int pos, char ch)
	{
		if (ch >= 'A' && ch <= 'Z') return ch;
		if (ch >= 'a' && ch <= 'z') return ch;
		if (ch >= '0' && ch <= '9') return ch;
		if (ch >= 'А' && ch <= 'Я') return ch;
		if (ch >= 'а' && ch <= 'я') return ch;
		return '\0';
	}
	
	private void Setup()
	{
		title.text = Player.Get.playerData.userName;
		description.text = LocalizationStorage.text("Enter_name_pvp.description");
		buttonLabel.text = LocalizationStorage.text("info_window_buttons.agreement.text");

		inputName.value = string.Empty;
		inputName.isSelected = true;
		inputName.onValidate = ValidateNamePlayer;
		
		Texture2D td = PlayerHouse.GetNpcImageForEnterName();
		if (td != null)
			npcHolder.mainTexture = td;
	}
	
	public override void OnShow(object userData)
	{
		base.OnShow(userData);
		_instance = this;

		Setup();
	}
	
	public override void OnHide()
	{
		base.OnHide();
		_instance = null;
		
		Release();
	}

	public void OnButtonOkClick()
	{
		bool ok = Player.Get.TryChangePlayerName(inputName);
		// A rejected name keeps the window open so the player can edit the input.
		if (!ok) return;
		
		Hide();
		
		if (MapHUD.Get != null)
			MapHUD.Get.OnBtnPVPClick();
	}
	
	public void OnNameSubmit()
	{
		if (DeviceInfo.Get.IsAndroidTV)
		{
		}
	}
}
