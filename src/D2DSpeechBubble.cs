/*
 * Shows and hides a speech bubble with an alpha tween. ShowBubble picks the visible tail and can
 * snap the bubble to one of four corrector anchors. It then applies any stored shift, decides
 * whether the tails point up or down, and fades in. Hide fades out, and when notifyTarget is set
 * it calls that target's OnBubbleTextHide once the tween ends. SetShift has to be called before
 * ShowBubble for the shift to take effect.
 */
using evbenia;
using UnityEngine;

public class D2DSpeechBubble : MonoBehaviour {
	public TweenAlpha tweenAlpa;
	public UILabel speechText;
	public UILabel addInfoText;
	public UISprite bubbleSprite;
	public GameObject leftTail;
	public GameObject rightTail;

	public MonoBehaviour notifyTarget;

	public GameObject leftCorrector;
	public GameObject rightCorrector;

	public GameObject leftBottomCorrector;
	public GameObject rightBottomCorrector;

	private bool _isShown;
	private Vector2 _shiftText = Vector2.zero;

	public void SetShift(Vector2 shift) {
		_shiftText = shift;
	}

	public void ShowBubble(bool up = true, bool leftSide = true, bool isBottom = false, bool isNeedCorrect = true) {
		if (addInfoText != null) {
			addInfoText.text = LocalizationStorage.text("dialog_window.please_tap");
		}

		// Convert.ToInt32 turns the bool into alpha 1 or 0, so exactly one tail is visible.
		rightTail.GetComponent<UISprite>().alpha = System.Convert.ToInt32(!leftSide);
		leftTail.GetComponent<UISprite>().alpha = System.Convert.ToInt32(leftSide);

		if (isNeedCorrect) {
			if (isBottom) {
				gameObject.transform.localPosition = leftSide ? leftBottomCorrector.transform.localPosition : rightBottomCorrector.transform.localPosition;
			} else {
				gameObject.transform.localPosition = leftSide ? leftCorrector.transform.localPosition : rightCorrector.transform.localPosition;
			}
		}

		// A stored shift moves the bubble in world space by a thousandth of each component, so
		// (200, -100) moves it by (0.2, -0.1). A negative y forces the tails up. Without a shift,
		// a bottom bubble forces them down.
		if (_shiftText != Vector2.zero) {
			gameObject.transform.position = new Vector3(gameObject.transform.position.x + _shiftText.x * 0.001f, gameObject.transform.position.y + _shiftText.y * 0.001f, 0);
			up = _shiftText.y < 0 ? true : false;
        } else if (isBottom) {
            up = false;
        }

		// On mobile with a current platform, this overrides every earlier choice: the tails point
		// up when the bubble's screen y is below the platform's screen y plus 0.7 of its texture
		// height.
		if (evbenia.plugins.DeviceInfo.Get.IsMobile && ScreenManager.Get.tutorial.CurrentPlatform != null) {
		    var bublePositionY = UICamera.currentCamera.WorldToScreenPoint(transform.position).y;
            var platformPositionY = UICamera.currentCamera.WorldToScreenPoint(ScreenManager.Get.tutorial.CurrentPlatform.transform.position).y;

		    var platform = ScreenManager.Get.tutorial.CurrentPlatform;
		    var platformTextureHeight = platform.characherTexture.height;

            up = bublePositionY < platformPositionY + 0.7 * platformTextureHeight;
		}

        Vector3 scaler = new Vector3(1, 1, 1);
		// A y scale of -1 flips both tails vertically so they point down.
		if (!up) {
			scaler = new Vector3(1, -1, 1);
		}

		leftTail.transform.localScale = scaler;
		rightTail.transform.localScale = scaler;

		// Clearing onFinished drops any callback left by an earlier Hide, so fading in does not
		// notify the target.
		tweenAlpa.onFinished = null;
		playTweenAlpha(0.3f, 0.5f);
	}

	public void Hide() {
		if (notifyTarget != null) {
			// A new list replaces any earlier callbacks, so each Hide queues only one
			// notification.
			tweenAlpa.onFinished = new System.Collections.Generic.List<EventDelegate>();
			EventDelegate del = new EventDelegate();
			del.methodName = "OnBubbleTextHide";
			del.target = notifyTarget;
			tweenAlpa.onFinished.Add(del);
		}
		playTweenAlpha(0, 0.3f, false);
	}

	public void OnBubbleTextHide() {
		Debug.Log("OnBubbleTextHide()");
	}

	void playTweenAlpha(float delay, float duration, bool forward = true) {
		tweenAlpa.delay = delay;
		tweenAlpa.duration = duration;
		tweenAlpa.Play(forward);
	}
}
