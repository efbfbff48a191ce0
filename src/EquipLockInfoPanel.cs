/*
 * Shows a locked item's title and a caller-supplied lock message, fading the panel in on Show and
 * deactivating it on Hide. The visible flag is never changed here, so Show only skips when the
 * object is already active.
 */
using UnityEngine;

public class EquipLockInfoPanel : MonoBehaviour
{
	public UIWidget content;
	public UISprite arrowUp;
	public UISprite arrowDown;
	public UILabel header;
	public UILabel description;
	public UIButton closeButton;
	
	private bool visible = true;
	private ArtikulData _artikulData;
	private EquipmentState _equipState;

	private TweenAlpha _tweenAlpha;

	/// <summary>
	/// A null item reuses the cached one; with none cached nothing is updated.
	/// </summary>
	public void UpdateView(ArtikulData artikulData = null, string lockedText = null)
	{
		if (artikulData != null)
		{
			_artikulData = artikulData;
		}
		if (_artikulData == null)
		{
			return;
		}

		header.text = _artikulData.title;
		// A null message clears the description rather than keeping old text.
		description.text = lockedText != null ? lockedText : string.Empty;
	}

	
	public void Show()
	{
		if (!visible || gameObject.activeSelf)
		{
			return;
		}

		if (_tweenAlpha == null)
		{
			_tweenAlpha = GetComponent<TweenAlpha>();
		}
		RSNGUITools.SetActive(gameObject, true);
		RSNGUITools.SetActive(_tweenAlpha.gameObject, true);

		_tweenAlpha.ResetToBeginning();
		_tweenAlpha.PlayForward();
	}


	public void OnExitClick()
	{
		Hide();
	}


	public void Hide()
	{
		RSNGUITools.SetActive(gameObject, false);
	}
}
