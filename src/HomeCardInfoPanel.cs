/*
 * Holds house card data and fades this panel in with its TweenAlpha. UpdateView only caches the
 * card it is given, Show plays the fade, and Hide switches the object off with no fade.
 */
using UnityEngine;

public class HomeCardInfoPanel : MonoBehaviour {

	public UIWidget content;

	public UISprite arrowUp;
	public UISprite arrowDown;

	public UILabel header;
	public UILabel description;

	public UITexture iconTexture;

	public UIButton closeButton;

	private HouseCardData _houseCardData;
	private EquipmentState _equipState;
	private TweenAlpha _tweenAlpha;

	private bool visible = true;

	public void UpdateView(HouseCardData houseCardData = null) {
		if (houseCardData != null) {
			_houseCardData = houseCardData;
		}

		if (_houseCardData == null) {
			return;
		}
	}

	public void Show() {
		if (!visible ||  gameObject.activeSelf) {
			return;
		}
		
		// Show fetches the tween only on the first call, and only when the object is inactive.
		// Every later Show restarts it from the beginning.
		if (_tweenAlpha == null) {
			_tweenAlpha = GetComponent<TweenAlpha>();
		}
		RSNGUITools.SetActive(gameObject, true);
		RSNGUITools.SetActive(_tweenAlpha.gameObject, true);
		_tweenAlpha.ResetToBeginning();
		_tweenAlpha.PlayForward();
	}

	public void OnExitClick() {
		Hide();
	}

	public void Hide() {
		RSNGUITools.SetActive(gameObject, false);
	}
}
