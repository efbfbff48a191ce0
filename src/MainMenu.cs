/*
 * Main menu window. ShowWindow loads it onto the main-menu layer. OnShow registers the instance
 * returned by Get, plays the slide-in tween, and fills in the localized labels and the logo.
 * OnHide clears the instance and releases the window. The buttons hide the menu, open settings, or
 * ask GameManager for an exit prompt.
 */
using UnityEngine;
using System;
using evbenia;
using evbenia.plugins;
using LGNFacebook;

public class MainMenu: BaseWindow2
{
	public BoxCollider clickCacher;
	public UITexture logoTexture;
	public UILabel labelSettings;
	public UILabel labelHelp;
	public UILabel labelExit;
	public UILabel labelContinue;
	private UIPlayTween _globalTweenController = null;
	private static MainMenu _instance = null;
	public static MainMenu Get
	{
		get {
			return _instance;
		}
	}
	public static void ShowWindow()
	{
		//create prefab
		MainMenu wnd = LoadUI("MainMenu") as MainMenu;
		wnd.windowParams.layer = (int)NguiController.LAYER_MAINMENU_WINDOW;		
		wnd.Show();
	}
	public override void OnShow(System.Object userData)
	{
		base.OnShow(userData);
		// Get returns this window only between OnShow and OnHide; otherwise it returns null.
		_instance = this;
		
		_globalTweenController = transform.GetComponent<UIPlayTween>();
		// Selects the left-to-right group among the UIPlayTween's show tweens before playing
		// forward.
		_globalTweenController.tweenGroup = (int)WINDOW_SHOW_TYPE.WSH_LEFT_TO_RIGHT;
		_globalTweenController.Play(true);
		
		labelSettings.text = LocalizationStorage.text("main_menu.settings");
		labelHelp.text = LocalizationStorage.text("main_menu.help");
		labelExit.text = LocalizationStorage.text("main_menu.exit");
		labelContinue.text = LocalizationStorage.text("main_menu.continue");
		
		SplashScreenData splashPart = SplashScreenStorage.Get.getPartById((int)SpriteId.MAIN_MENU_LOGO_ID);
		// Without a splash part for the logo id, the texture keeps the image and size it already
		// had.
		if(splashPart != null)
		{
			logoTexture.mainTexture = splashPart.GetSprite();
			logoTexture.height = splashPart.height;
			logoTexture.width = splashPart.width;		
		}
	}

	public void OnFinishStartTween()
	{
		clickCacher.enabled = true;
	}
	
	public override void OnHide()
	{
		base.OnHide();	
		_instance = null;
		Release();
	}
	
	#region Buttons callbacks
	public void OnClickCacherTouch()
	{
	}
	#endregion
	public void OnBubbleTextHide()
	{
	}
	
    private void SetPlatformTweenPositions(QuestCharacterData character)
	{
		float endPosX = 0;
		float endPosY = 0;
		float aspect = (float)UnityEngine.Screen.width / (float)UnityEngine.Screen.height;
		bool useHires = false;
		
		if(DeviceInfo.Get.IsMobile)
		{
			if(aspect==1.25f || (aspect>1.3f && aspect<1.4f))
			{
				endPosX = 100;
				endPosY = 0;
				useHires = true;
			}
		}
	}
	
	private void CheckCharacterHide()
	{
	}
	
	/// <summary>
	/// Differs from Continue only in firing and committing the close event after hiding.
	/// </summary>
	public void CloseDialog()
	{
		Hide();

        EventManager.Get.FireEvent(EngineEvent.USER_CLOSE_MAIN_MENU);
		EventManager.Get.CommitSyncEvents();
	}
	
	public void ShowSettings()
	{
		Settings.ShowWindow();
	}
	
	public void ShowHelp()
	{
	}

	public void ExitGame()
	{
		GameManager.Get.ShowExitPrompt();
	}
	
	public void Continue()
	{
		Hide();
	}
}
