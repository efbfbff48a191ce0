/*
 * Shows or hides one dialog speaker panel with a portrait and a line of text. The text width is
 * scaled from its first recorded width by the device UI scale.
 */
using UnityEngine;

public class Dialog3DNpc : MonoBehaviour {

	public UITexture npcImage;
	public UILabel npcText;

	private int _baseTextWidth = -1;

	public void ShowNpc(Texture2D image, string text)
	{
		RSNGUITools.SetActive(gameObject, true);
		npcImage.mainTexture = image;
		if (_baseTextWidth < 0)
			_baseTextWidth = npcText.width;
		npcText.width = (int)((float)_baseTextWidth * evbenia.plugins.DeviceInfo.Get.phoneUiScale);
	    npcText.text = text;
	}
	
	public void HideNpc()
	{
		RSNGUITools.SetActive(gameObject, false);
	}
}
