/*
 * Drives the cutscene overlay of vignette, skip button and dialog text, with a shutter that stays
 * visible while either the text or the skip button is active. Every visibility setter except the
 * vignette's calls UpdateShutter afterwards. On Android TV, Start shifts anchors by the TV indent,
 * and showing the skip button moves focus and the selection frame onto it. OnDestroy gives the
 * selection frame and arrows back.
 */
using UnityEngine;
using evbenia.plugins;

public class CutSceneHUD : MonoBehaviour {
    public UIWidget shutter;
    public UIButton skipButton;
    public UILabel  skipLabel;
    public UILabel  dialogText;
    public UITexture vignette;

	void Start() {
        SetVisibleVignette(false);
        SetVisibleSkipButton(false);
        SetDialogText(string.Empty, false);
		GameManager.Get.SwitchFonts(gameObject);
		
		if(DeviceInfo.Get.IsAndroidTV)
		{
			// Adds DeviceInfo.TVVerticalIndent to the shutter's top anchor and to both vertical
			// anchors of the skip button, which moves the button without changing its height.
			shutter.topAnchor.absolute += DeviceInfo.TVVerticalIndent;
			skipButton.GetComponent<UIWidget>().bottomAnchor.absolute += DeviceInfo.TVVerticalIndent;
			skipButton.GetComponent<UIWidget>().topAnchor.absolute += DeviceInfo.TVVerticalIndent;
		}
    }

    private void CheckShowFramSelection()
    {
        if(!evbenia.plugins.DeviceInfo.Get.IsAndroidTV)
            return;
		
        UICamera.selectedObject = skipButton.gameObject;
		// The frame is placed one depth above this HUD's panel, and all four arrow directions are
		// turned off while the skip button holds focus.
		int depth = transform.GetComponent<UIPanel>().depth;
		
		ScreenManager.Get.SetSelectionFrameDepth(depth+1);
		ScreenManager.Get.SetEnableArrowsSelectionFrame(false, false, false, false);
    }
	
	public void SetVisibleSkipButton(bool visible) {
		RSNGUITools.SetActive(skipButton.gameObject, visible);

        if (visible)
        {
            skipLabel.text = LocalizationStorage.text("CutScene.Skip");
            CheckShowFramSelection();
        }

		UpdateShutter();
	}

    public void SetVisibleDialogText(bool visible)
    {
		RSNGUITools.SetActive(dialogText.gameObject, visible);
		UpdateShutter();
	}

    public void SetVisibleVignette(bool visible)
    {
		RSNGUITools.SetActive(vignette.gameObject, visible);
	}

    public void SetDialogText(string text, bool visible)
    {
        // Empty or null text hides the dialog even when visible is true, and the old text is left
        // in the label.
        bool isVisibleDialog = visible && !string.IsNullOrEmpty(text);
        SetVisibleDialogText(isVisibleDialog);

        if (isVisibleDialog)
        {
            dialogText.text = text;
        }
    }
	
	public void UpdateShutter() {
		RSNGUITools.SetActive(shutter.gameObject, dialogText.gameObject.activeSelf || skipButton.gameObject.activeSelf);
	}
	
	public void OnSkipButtonClicked() {
        CutScenesPlayer.Get.Skip();
	}
	
	private void CheckHideFrameSelection()
	{
		if(!evbenia.plugins.DeviceInfo.Get.IsAndroidTV)
			return;
			
		// Undoes CheckShowFramSelection: it hides the frame, clears focus and re-enables all four
		// arrows.
		ScreenManager.Get.HideFrameSelection();
		UICamera.selectedObject = null;
		ScreenManager.Get.SetEnableArrowsSelectionFrame(true, true, true, true);
	}
	
	void OnDestroy()
	{
		CheckHideFrameSelection();
	}
}
